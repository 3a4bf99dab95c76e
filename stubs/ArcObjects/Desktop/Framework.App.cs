// Stands for ESRI's ESRI.ArcGIS.Framework as an ArcMap command uses it: the application and its
// document, and the mouse cursor (2 = wait cursor).
using System;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Framework
{
    public interface IDocument { }

    public interface IApplication
    {
        IDocument Document { get; }
        int hWnd { get; }
    }

    public interface IMouseCursor
    {
        void SetCursor(object cursorID);
    }

    public class MouseCursor : IMouseCursor
    {
        /// <summary>Shows the wait cursor for 2 and the default one otherwise, until the application is idle again.</summary>
        public void SetCursor(object cursorID) =>
            Cursor.Current = Convert.ToInt32(cursorID) == 2 ? Cursors.WaitCursor : Cursors.Default;
    }

    public class MouseCursorClass : MouseCursor { }
}
