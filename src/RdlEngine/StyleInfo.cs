using System.Drawing;

namespace ReportDesigner.RdlEngine
{
    /// <summary>
    /// The style the engine hands to an item when it draws: black on white unless set.
    /// </summary>
    public class StyleInfo
    {
        public Color Color = Color.Black;
        public Color BackgroundColor = Color.White;
    }
}
