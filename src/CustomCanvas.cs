using System.Windows.Controls;

namespace BezierCurve
{
    /// <summary>
    /// The editor's drawing surface. Window1 sets canvas_size_reset whenever it places the axes.
    /// </summary>
    public class CustomCanvas : Canvas
    {
        public bool canvas_size_reset;
    }
}
