/*
 * Draws a 2-digit UPC supplemental barcode of type UPC_SUPPLEMENTAL_2DIGIT through
 * BarcodeHelper.DrawBarCode. SetProperties must be called before DrawImage, since it takes _Code
 * and ShowLabel from the runtime parameters. Until then _Code is null and ShowLabel is false. The
 * designer path draws a fixed two-character sample and manages Code and Label through
 * AllBarCodeProperties, whose Code setter triggers SetPropertiesInstance to clear the node and
 * write both CustomProperty entries back.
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
    /// 2009/01/28	修改vbs的bsUPCSupplemental2
    /// </summary>
    internal class BarCodeUPCSupplement2 : ICustomReportItem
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
            // _Code is whatever SetProperties stored, or null if it has not run.
            DrawImage(bm, _Code, si);
        }

        public void DrawDesignerImage(Bitmap bm, StyleInfo si)
        {
            // A fixed 2-digit sample, shown in the designer before any Code is bound.
            DrawImage(bm, "12", si);
        }

        internal void DrawImage(Bitmap bm, string code, StyleInfo si)
        {
            BarcodeHelper.DrawBarCode(bm, code, si, CodeType.UPC_SUPPLEMENTAL_2DIGIT, ShowLabel);
        }

        public void SetProperties(IDictionary<string, object> parameters)
        {
            object label;
            try
            {
                // A missing key raises an Exception, and a null value is stored as an empty
                // string.
                _Code = Convert.ToString(parameters["Code"]);
            }
            catch (KeyNotFoundException)
            {
                throw new Exception("Code property must be specified");
            }
            try
            {
                label = parameters["Label"];
                // Example: "true" or "TRUE" give true, while null or "no" give false.
                ShowLabel = label != null && label.ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase);
            }
            catch (KeyNotFoundException)
            {
                // Shows the label only when no Label key exists.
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
                // An entry without a Name child gets the "" fallback and matches neither case.
                string name = BarcodeHelper.GetNamedElementValue(node, "Name", "");
                switch (name)
                {
                    case "Code":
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
            node.RemoveAll();
            AllBarCodeProperties bc = inst as AllBarCodeProperties;
            if (bc == null)
                return;

            // The node is rebuilt in the fixed order Code then Label from the object's values.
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
