/*
 * Draws a UPC-A barcode through BarcodeHelper.DrawBarCode with the bound code and the ShowLabel
 * flag. At runtime SetProperties supplies both values and must be called before DrawImage. In the
 * designer a fixed sample string is drawn, and editing goes through AllBarCodeProperties:
 * GetPropertiesInstance fills it from the node, and assigning its Code rewrites the node through
 * SetPropertiesInstance. The Code and Label CustomProperty entries are the only values read or
 * written.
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
	/// 2009/01/28	修改vbs的bsUPCA
	/// </summary>
    internal class BarCodeUPCA : ICustomReportItem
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
            DrawImage(bm, _Code, si);
        }

        public void DrawDesignerImage(Bitmap bm, StyleInfo si)
        {
            // This is the same fixed sample that several other barcode items here use. ShowLabel
            // is false until SetProperties runs.
            DrawImage(bm, "123456789012", si);
        }

        internal void DrawImage(Bitmap bm, string code, StyleInfo si)
        {
            BarcodeHelper.DrawBarCode(bm, code, si, CodeType.UPCA, ShowLabel);
        }

        public void SetProperties(IDictionary<string, object> parameters)
        {
            object label;
            try
            {
                // Convert.ToString maps a null value to an empty string. An absent key is turned
                // into an Exception.
                _Code = Convert.ToString(parameters["Code"]);
            }
            catch (KeyNotFoundException)
            {
                throw new Exception("Code property must be specified");
            }
            try
            {
                label = parameters["Label"];
                // Example: a Label of "True" gives true, while "false" or null gives false.
                ShowLabel = label != null && label.ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase);
            }
            catch (KeyNotFoundException)
            {
                // The label is shown only when the key is absent.
                ShowLabel = true;
            }
        }

        public object GetPropertiesInstance(XmlNode iNode)
        {
            AllBarCodeProperties inst = new AllBarCodeProperties(this, iNode);
            foreach (XmlNode node in iNode.ChildNodes)
            {
                // Only CustomProperty children count, and any other child node is ignored.
                if (node.Name != "CustomProperty")
                    continue;		// not CustomProperty element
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
            // Every child and attribute is removed before the two properties are written back.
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
