/*
 * Draws an EAN13 barcode through BarcodeHelper.DrawBarCode. The Code and Label values come either
 * from the runtime parameter dictionary in SetProperties or from the item's XML node through an
 * AllBarCodeProperties object. ShowLabel is private here, so only SetProperties can set it, and it
 * stays false until then. Changing Code in the property object rewrites the node through
 * SetPropertiesInstance, which clears the node and then writes the Code and Label children back in
 * that order.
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
	// 2009/01/27	修改vbs的bsEAN13
    internal class BarCodeOldEAN13 : ICustomReportItem
    {
        static public readonly float OptimalHeight = 25.91f;
        static public readonly float OptimalWidth = 37.29f;
        string _Code;
        bool ShowLabel { get; set; }

        #region ICustomReportItem Members

        public bool IsDataRegion()
        {
            return false;
        }

        public void DrawImage(Bitmap bm, StyleInfo si)
        {
            // _Code stays null until SetProperties has run.
            DrawImage(bm, _Code, si);
        }

        public void DrawDesignerImage(Bitmap bm, StyleInfo si)
        {
            DrawImage(bm, "123456789012", si);
        }

        internal void DrawImage(Bitmap bm, string code, StyleInfo si)
        {
            // The same ShowLabel value applies to both the runtime image and the designer sample.
            BarcodeHelper.DrawBarCode(bm, code, si, CodeType.EAN13, ShowLabel);
        }

        public void SetProperties(IDictionary<string, object> parameters)
        {
            object label;
            try
            {
                // A null value becomes an empty string, and an absent key raises an Exception that
                // names the Code property.
                _Code = Convert.ToString(parameters["Code"]);
            }
            catch (KeyNotFoundException)
            {
                throw new Exception("Code property must be specified");
            }
            try
            {
                label = parameters["Label"];
                // "true" in any letter case turns the label on. Any other text, or null, turns it
                // off.
                ShowLabel = label != null && label.ToString().Equals("true", StringComparison.CurrentCultureIgnoreCase);
            }
            catch (KeyNotFoundException)
            {
                // The label is shown by default only when the Label key is missing altogether.
                ShowLabel = true;
            }
        }

        public object GetPropertiesInstance(XmlNode iNode)
        {
            AllBarCodeProperties inst = new AllBarCodeProperties(this, iNode);
            foreach (XmlNode node in iNode.ChildNodes)
            {
                // Child nodes that are not CustomProperty elements, such as whitespace or other
                // elements, are skipped.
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
            // XmlNode.RemoveAll also strips attributes, so anything on the node besides these two
            // properties is lost on every rewrite.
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
