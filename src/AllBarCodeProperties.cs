/*
 * Holds the Code and Label values that the barcode report items move between their XML node and
 * the designer's property view. Assigning Code through the property writes back at once by calling
 * the owning item's SetPropertiesInstance. SetCode and SetLabelShow change only the in-memory
 * values.
 */
using System.Xml;
using ReportDesigner.BarcodeLib;
using ReportDesigner.RdlEngine;
using System.ComponentModel;
using ReportDesigner;
using ReportDesigner.Utils;
namespace ReportDesigner.CRI
{
    /// <summary>
    /// 条码码属性
    /// </summary>
    internal class AllBarCodeProperties
    {
        private string _Code;
        private ICustomReportItem _bc;
        private XmlNode _node;
        public string Label { get; private set; }
        internal AllBarCodeProperties(ICustomReportItem bc, XmlNode node)
        {
            _bc = bc;
            _node = node;
        }
        [Category("条形码")]
        [Description("")]
        public string Code
        {
            get { return _Code; }
            set
            {
                _Code = value;
                _bc.SetPropertiesInstance(_node, this);
            }
        }
        /// <summary>
        /// GetPropertiesInstance uses this while reading the node, so loading a value does not
        /// rewrite the same node it is being read from.
        /// </summary>
        internal void SetCode(string code)
        {
            _Code = code;
        }
        internal void SetLabelShow(string label)
        {
            Label = label;
        }
    }
}
