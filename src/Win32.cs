/*
 * Declares the user32 and kernel32 calls the client uses: WM_COPYDATA messages, which carry a
 * tagged buffer from one window to another, reading the clipboard, and looking up values in INI
 * files.
 */
using System;
using System.Runtime.InteropServices;

namespace TorraNia
{
    /// <summary>
    /// The Windows API calls and structures that the client uses to talk to the print driver.
    /// </summary>
    class Win32
    {
        public const int WM_COPY_DATA = 0x004A;

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// A tag chosen by the sender that tells the receiver what kind of data is in the
            /// buffer.
            /// </summary>
            public IntPtr dwData;
            /// <summary>
            /// Length in bytes of the buffer at lpData, not in characters: five UTF-16 characters
            /// give 10.
            /// </summary>
            public int cbData;
            public IntPtr lpData;
        }

        [DllImport("user32.dll")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Returns the same id for the same name in every process, so the driver and the client
        /// agree on the format.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int RegisterClipboardFormat(string lpszFormat);

        [DllImport("user32.dll")]
        public static extern int OpenClipboard(int hWndNewOwner);

        [DllImport("user32.dll")]
        public static extern IntPtr GetClipboardData(int uFormat);

        [DllImport("user32.dll")]
        public static extern int CloseClipboard();

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileStringW(string lpAppName, string lpKeyName, string lpDefault,
            byte[] lpReturnedString, int nSize, string lpFileName);

        [DllImport("kernel32")]
        public static extern int GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);
    }
}
