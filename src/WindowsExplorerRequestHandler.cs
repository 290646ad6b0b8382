/*
 * Forwards a file path from a second process to the already running tray window. It checks that
 * another instance exists, finds the window by its title and sends the path as WM_COPYDATA, tagged
 * with the Explorer-upload identifier from the printer-driver settings; the receiving WndProc does
 * the login and upload.
 */
using log4net;
using System;
using System.Runtime.InteropServices;
using TorraNia.Settings;
using TorraNia.Properties;
using System.Windows.Forms;
using System.Diagnostics;

namespace TorraNia
{
    class WindowsExplorerRequestHandler
    {
        private static ILog log = LogManager.GetLogger(typeof(WindowsExplorerRequestHandler));

        private TorraNia.Settings.PrinterDriverSettings printerDriverSettings;

        public WindowsExplorerRequestHandler()
        {
            printerDriverSettings = PrinterDriverSettings.read();
        }

        static bool IsNortetiaServiceRunning()
        {
            // At least two processes with this name are required; a count of one is treated as the
            // service not running.
            return Process.GetProcessesByName("TorraNia").Length > 1;
        }

        public void Upload(String filename)
        {
            try
            {
                log.Debug("Nortetia called for file: " + filename);

                if (!IsNortetiaServiceRunning())
                {
                    throw new Exception("Nortetia service is not started.");
                }

                int winHandle = Win32.FindWindow(null, "Nortetia Print Driver");

                Win32.COPYDATASTRUCT copyStruct;
                copyStruct.dwData = new IntPtr(this.printerDriverSettings.MsgFileUploadViaWinExplorer);
                // cbData counts only the characters, two bytes each, without the terminator; the
                // receiver trims the path to cbData / 2 characters.
                copyStruct.cbData = filename.Length * 2;
                copyStruct.lpData = Marshal.StringToHGlobalUni(filename);
                Win32.SendMessage(winHandle, Win32.WM_COPY_DATA, 0, ref copyStruct);
                // SendMessage returns only after the receiving window has handled the message, so
                // the buffer is freed after it has been read.
                Marshal.FreeHGlobal(copyStruct.lpData);
            }
            catch (Exception exc)
            {
                MessageBox.Show(CommonResource.UploadingFileToNortetiaFailed + exc.Message);
               
                log.Error("Uploading file to nortetia failed.", exc);
            }
        }
    }
}
