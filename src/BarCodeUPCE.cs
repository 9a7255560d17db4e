/*
 * Draws a UPC-E barcode through BarcodeHelper.DrawBarCode, using the Code and ShowLabel set by
 * SetProperties. That call must come before DrawImage, or the runtime image is drawn with a null
 * code. The designer draws its own fixed sample, and it reads and writes Code and Label through an
 * AllBarCodeProperties object tied to the item's XML node. That object's Code setter calls
 * SetPropertiesInstance, which clears the node and recreates the Code and Label children.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ReportDesigner.BarcodeLib;
using ReportDesigner.RdlEngine;
using System.Drawing;
using ReportDesigner;
using ReportDesigner.Utils;
namespace ReportDesigner.CRI
{
	/// <summary>
	/// 2009/01/28	修改vbs的bsUPCE
	/// </summary>
    internal class BarCodeUPCE : ICustomReportItem
    {
        static public readonly float OptimalHeight = 25.91f;
        static public readonly float OptimalWidth = 37.29f;
        string _Code;

        public bool ShowLabel { get; set; }

        #region ICustomReportItem Members

        public bool IsDataRegion()
        {
            return false;
        }

        public void DrawImage(Bitmap bm, StyleInfo si)
        {
            // _Code remains null until SetProperties has been called.
            DrawImage(bm, _Code, si);
        }

        public void DrawDesignerImage(Bitmap bm, StyleInfo si)
        {
            // A fixed 8-digit UPC-E sample drawn in the designer before any Code is bound.
            DrawImage(bm, "01234565", si);
        }

        internal void DrawImage(Bitmap bm, string code, StyleInfo si)
        {
            BarcodeHelper.DrawBarCode(bm, code, si, CodeType.UPCE, ShowLabel);
        }

        public void SetProperties(IDictionary<string, object> parameters)
        {
            object label;
            try
            {
                // A null value becomes an empty string. A missing Code key is rethrown as a plain
                // Exception with a fixed message.
                _Code = Convert.ToString(parameters["Code"]);
            }
            catch (KeyNotFoundException)
            {
                throw new Exception("Code property must be specified");
            }
            try
            {
                label = parameters["Label"];
                // The test ignores letter case, so "TRUE" shows the label, while null, "on" or "1"
                // hide it.
                ShowLabel = label != null && label.ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase);
            }
            catch (KeyNotFoundException)
            {
                // Leaving out the Label key altogether is the only way to get the default of
                // showing the label.
                ShowLabel = true;
            }
        }

        public object GetPropertiesInstance(XmlNode iNode)
        {
            AllBarCodeProperties inst = new AllBarCodeProperties(this, iNode);
            foreach (XmlNode node in iNode.ChildNodes)
            {
                if (node.Name != "CustomProperty")
                    continue;		// not CustomProperty element
                string name = BarcodeHelper.GetNamedElementValue(node, "Name", "");
                switch (name)
                {
                    case "Code":
                        // Later duplicates win. "00000" is passed as the fallback argument for a
                        // missing Value element.
                        inst.SetCode(BarcodeHelper.GetNamedElementValue(node, "Value", "00000"));
                        break;
                    case "Label":
                        inst.SetLabelShow(BarcodeHelper.GetNamedElementValue(node, "Value", "00000"));
                        break;
                }
            }
            return inst;
        }

        public void SetPropertiesInstance(XmlNode node, object inst)
        {
            // XmlNode.RemoveAll clears both children and attributes, so the node ends up empty
            // when inst has the wrong type.
            node.RemoveAll();
            AllBarCodeProperties bc = inst as AllBarCodeProperties;
            if (bc == null)
                return;

            BarcodeHelper.CreateChild(node, "Code", bc.Code);
            BarcodeHelper.CreateChild(node, "Label", bc.Label);
        }

        public string GetCustomReportItemXml()
        {
			return BarcodeHelper.CreateCustomReportItemXml(OptimalHeight, OptimalWidth);
		}

        public void Dispose()
        {
        }

        #endregion
    }
}
