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
    /// Implements ICustomReportItem with every member, Dispose included, throwing
    /// NotSupportedException, so any call made on this item by the report engine or the designer
    /// fails at once.
    /// </summary>
    internal class BarCodeOther : ICustomReportItem
    {
        #region ICustomReportItem 成员

        public bool IsDataRegion()
        {
            return false;
        }

        public void DrawImage(Bitmap bm, StyleInfo si)
        {
            // There is no designer sample here, so both drawing paths fail rather than drawing a
            // placeholder.
            throw new NotSupportedException();
        }

        public void DrawDesignerImage(Bitmap bm, StyleInfo si)
        {
            throw new NotSupportedException();
        }

        public void SetProperties(IDictionary<string, object> parameters)
        {
            throw new NotSupportedException();
        }

        public object GetPropertiesInstance(XmlNode node)
        {
            throw new NotSupportedException();
        }

        public void SetPropertiesInstance(XmlNode node, object inst)
        {
            throw new NotSupportedException();
        }

        public string GetCustomReportItemXml()
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            // Because Dispose also throws, a using block or an explicit dispose of this item
            // raises NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion
    }
}
