/*
 * Wraps a raw window handle as an IWin32Window so that it can act as an owner, and reads that
 * window's text through WM_GETTEXT and its client area through TWin32API.GetClientRect.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RALRARIX.RALRARIXSystem {
    public class TWin32Window : IWin32Window {
        protected IntPtr _Handle;
        public static int WM_GETTEXT = 13;
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendPtrMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        public TWin32Window(IntPtr AHandle) {
            _Handle = AHandle;
        }
        public IntPtr Handle {
            get { return _Handle; }
        }
        public string Text {
            get {
                byte[] RetVal = new byte[256];
                unsafe {
                    // The buffer is pinned while SendMessage writes into it, and wParam 256 caps
                    // the copy with the terminator included.
                    fixed (byte* pBytes = RetVal) {
                        SendPtrMessage(_Handle, WM_GETTEXT, (IntPtr)256, (IntPtr)pBytes);
                    }
                }
                // The import binds to the ANSI SendMessage, so the bytes are decoded with
                // Encoding.Default, and the zero bytes left unused are trimmed.
                return System.Text.Encoding.Default.GetString(RetVal).TrimEnd('\0');
            }
        }
        public Rectangle ClientRect {
            get {
                Rectangle Result;
                // GetClientRect fills a RECT (left, top, right, bottom) whose origin is 0,0, so
                // right and bottom land in Width and Height.
                TWin32API.GetClientRect(_Handle.ToInt32(), out Result);
                return Result;
            }
        }
    }
} 
