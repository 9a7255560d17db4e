/*
 * Draws a PostNet barcode as a custom report item through BarcodeHelper.DrawBarCode, using the
 * Code string and the ShowLabel flag. At runtime SetProperties fills both values from the
 * parameter dictionary and must run before DrawImage. In the designer, DrawDesignerImage draws a
 * fixed sample, and the Code and Label values go through AllBarCodeProperties. Reading the node
 * with GetPropertiesInstance and writing it back with SetPropertiesInstance form a round trip for
 * the Code and Label CustomProperty entries.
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
	// 2009/01/27	修改vbs的bsPostNet
    internal class BarCodePostnet : ICustomReportItem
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
            // Uses a fixed sample string so the designer can draw before any Code is bound.
            // ShowLabel still controls the label.
            DrawImage(bm, "123456789012", si);
        }

        internal void DrawImage(Bitmap bm, string code, StyleInfo si)
        {
            BarcodeHelper.DrawBarCode(bm, code, si, CodeType.PostNet, ShowLabel);
        }

        public void SetProperties(IDictionary<string, object> parameters)
        {
            object label;
            try
            {
                // Convert.ToString turns a null value into an empty string, and a missing key
                // becomes the Exception below.
                _Code = Convert.ToString(parameters["Code"]);
            }
            catch (KeyNotFoundException)
            {
                throw new Exception("Code property must be specified");
            }
            try
            {
                label = parameters["Label"];
                // Hides the label for null or any text other than "true" in any letter case. An
                // absent key is handled separately below.
                ShowLabel = label != null && label.ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase);
            }
            catch (KeyNotFoundException)
            {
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
                        // When a Value element is missing, "00000" is passed as the fallback
                        // argument, and later duplicates replace earlier ones.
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
            // The node is emptied before the type check, so a wrong inst type leaves the node
            // without children.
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
