/*
 * Declares P/Invoke entry points for user32, gdi32 and kernel32 functions that handle windows,
 * messages and text measurement. Two SendMessage and SendNotifyMessage overloads unpack a WinForms
 * Message and forward its fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RALRARIX.RALRARIXSystem {
    public class TWin32API {
        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool SendNotifyMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// lpMsg must point to an unmanaged MSG buffer that the caller allocates, and wRemoveMsg
        /// decides whether the message is removed from the queue.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool PeekMessage(IntPtr lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);
        [DllImport("user32.dll")]
        public static extern bool TranslateMessage(IntPtr lpMsg);
        [DllImport("user32.dll")]
        public static extern long DispatchMessage(IntPtr lpMsg);
        [DllImport("user32.dll")]
        public static extern int MessageBox(IntPtr hWnd, string lpText, string lpCaption, uint uType);
        [DllImport("user32.dll")]
        public static extern int SetParent(int hWndChild, int hWndNewParent);
        [DllImport("user32.dll")]
        public static extern long SetWindowLong(int hWndChild, int nIndex, int hWndParent);
        [DllImport("user32.dll")]
        public static extern bool GetClientRect(int hWnd, out Rectangle Rect);
        /// <summary>
        /// The first argument is a device context, such as one obtained from GetDC, which must
        /// later be returned with ReleaseDC.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool GetTextExtentPoint32(int hWnd, string Text, int CharCount, out Size TextExt);
        
        [DllImport("user32.dll")]
        public static extern int GetDC(int hWnd);
        [DllImport("user32.dll")]
        public static extern int ReleaseDC(int hWnd, int hDC);
        [DllImport("kernel32.dll")]
        public static extern int GetLastError();
        /// <summary>
        /// ToInt32 throws OverflowException in a 64-bit process when a handle or parameter exceeds
        /// the int range.
        /// </summary>
        public static int SendMessage(Message M) {
            return SendMessage(M.HWnd.ToInt32(), M.Msg, M.WParam.ToInt32(), M.LParam.ToInt32());
        }
        /// <summary>
        /// Passes the IntPtr fields unchanged; for a window owned by another thread, the call
        /// returns without waiting for the message to be processed.
        /// </summary>
        public static bool SendNotifyMessage(Message M) {
            return SendNotifyMessage(M.HWnd, M.Msg, M.WParam, M.LParam);
        }
    }
}    
