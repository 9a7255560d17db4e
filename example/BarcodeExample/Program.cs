using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;
using ReportDesigner.RdlEngine;

namespace BarcodeExample
{
    /// <summary>
    /// Stands in for the report engine and its designer, which are not part of this project: does
    /// their part for one barcode item.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: BarcodeExample <item class> <code> <out.png> [<label>]");
                return 2;
            }
            try
            {
                // The engine creates a registered item by its class name.
                Type type = typeof(ICustomReportItem).Assembly.GetType("ReportDesigner.CRI." + args[0], true);
                using (ICustomReportItem cri = (ICustomReportItem)Activator.CreateInstance(type))
                {
                    // The designer inserts the new item and sets its Code in the property grid.
                    string xml = cri.GetCustomReportItemXml();
                    Console.WriteLine(xml);
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);
                    XmlNode properties = doc.DocumentElement["CustomProperties"];
                    object inst = cri.GetPropertiesInstance(properties);
                    TypeDescriptor.GetProperties(inst)["Code"].SetValue(inst, args[1]);
                    Console.WriteLine(properties.OuterXml);
                    using (Bitmap bm = ItemBitmap(doc))
                    {
                        cri.DrawDesignerImage(bm, new StyleInfo());
                        bm.Save(Path.ChangeExtension(args[2], ".designer" + Path.GetExtension(args[2])), ImageFormat.Png);
                    }

                    // The engine hands the item its properties and draws it on the page.
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    foreach (XmlNode property in properties.ChildNodes)
                        parameters[property["Name"].InnerText] = property["Value"].InnerText;
                    if (args.Length > 3)
                        parameters["Label"] = args[3];
                    cri.SetProperties(parameters);
                    using (Bitmap bm = ItemBitmap(doc))
                    {
                        cri.DrawImage(bm, new StyleInfo());
                        bm.Save(args[2], ImageFormat.Png);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: " + e.Message);
                return 1;
            }
        }

        /// <summary>
        /// A bitmap of the item's Width by Height at 300 dpi.
        /// </summary>
        static Bitmap ItemBitmap(XmlDocument doc)
        {
            Func<string, int> pixels = name => (int)Math.Round(float.Parse(
                doc.DocumentElement[name].InnerText.Replace("mm", ""), CultureInfo.InvariantCulture) / 25.4 * 300);
            Bitmap bm = new Bitmap(pixels("Width"), pixels("Height"));
            bm.SetResolution(300, 300);
            return bm;
        }
    }
}
