using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using ReportDesigner.BarcodeLib;
using ReportDesigner.RdlEngine;

namespace ReportDesigner.Utils
{
    /// <summary>
    /// What the barcode items share: their properties' XML and the drawing of the barcode.
    /// </summary>
    internal static class BarcodeHelper
    {
        /// <summary>
        /// The inner text of node's first child element called name; def where there is none.
        /// </summary>
        internal static string GetNamedElementValue(XmlNode node, string name, string def)
        {
            XmlElement child = node[name];
            return child == null ? def : child.InnerText;
        }

        /// <summary>
        /// Appends a CustomProperty with this name and value to a CustomProperties node.
        /// </summary>
        internal static void CreateChild(XmlNode node, string name, string value)
        {
            XmlDocument doc = node.OwnerDocument;
            XmlNode property = node.AppendChild(doc.CreateElement("CustomProperty", node.NamespaceURI));
            property.AppendChild(doc.CreateElement("Name", node.NamespaceURI)).InnerText = name;
            property.AppendChild(doc.CreateElement("Value", node.NamespaceURI)).InnerText = value;
        }

        /// <summary>
        /// A new item's XML: its size in millimetres and its properties, Code empty and Label on.
        /// </summary>
        internal static string CreateCustomReportItemXml(float height, float width)
        {
            return string.Format(CultureInfo.InvariantCulture,
                "<CustomReportItem><Height>{0}mm</Height><Width>{1}mm</Width><CustomProperties>" +
                "<CustomProperty><Name>Code</Name><Value></Value></CustomProperty>" +
                "<CustomProperty><Name>Label</Name><Value>true</Value></CustomProperty>" +
                "</CustomProperties></CustomReportItem>", height, width);
        }

        /// <summary>
        /// Draws code in type over the whole bitmap: whole-pixel modules scaled to its width with a
        /// quiet zone of 10 modules each side, centred, and the label under the bars.
        /// </summary>
        internal static void DrawBarCode(Bitmap bm, string code, StyleInfo si, CodeType type, bool showLabel)
        {
            string label;
            string modules = BarcodeEncoder.Encode(type, code, out label);
            bool postNet = type == CodeType.PostNet;
            // PostNet bars stand one module apart.
            int count = postNet ? modules.Length * 2 - 1 : modules.Length;
            int module = Math.Max(1, bm.Width / (count + 20));
            int left = (bm.Width - count * module) / 2;
            using (Graphics g = Graphics.FromImage(bm))
            using (Brush brush = new SolidBrush(si.Color))
            using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(1, bm.Height / 8), GraphicsUnit.Pixel))
            {
                g.Clear(si.BackgroundColor);
                int barHeight = showLabel ? bm.Height - (int)Math.Ceiling(font.GetHeight(g)) : bm.Height;
                for (int i = 0; i < modules.Length; i++)
                {
                    if (postNet)
                    {
                        int height = modules[i] == '1' ? barHeight : barHeight * 2 / 5;
                        g.FillRectangle(brush, left + 2 * i * module, barHeight - height, module, height);
                    }
                    else if (modules[i] == '1')
                        g.FillRectangle(brush, left + i * module, 0, module, barHeight);
                }
                if (showLabel)
                {
                    StringFormat format = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Center };
                    g.DrawString(label, font, brush, new RectangleF(0, barHeight, bm.Width, bm.Height - barHeight), format);
                }
            }
        }
    }
}
