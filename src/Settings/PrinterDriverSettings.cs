/*
 * Loads the printer driver's options from a registry key under HKEY_LOCAL_MACHINE, giving each
 * missing value a default.
 */
using log4net;
using Microsoft.Win32;
using System;


namespace TorraNia.Settings
{
    class PrinterDriverSettings
    {
        public int MsgPdfCreated { get; set; }
        public int MsgFileUploadViaWinExplorer { get; set; }

        public TransferModes TransferMode { get; set; }
        public String ClipboardFormat { get; set; }
        public String ClientPath { get; set; }
        public String InstallationDirectory { get; set; }

        public static PrinterDriverSettings read()
        {
            // OpenSubKey opens the key read-only and returns null when it is absent, which read
            // turns into an exception instead of default settings.
            RegistryKey settingsRegArea = Registry.LocalMachine.OpenSubKey(@"Software\Nortetia");
            if (settingsRegArea != null)
            {
                PrinterDriverSettings settings = new PrinterDriverSettings()
                {
                    TransferMode = (TransferModes)settingsRegArea.GetValue("Transfer Mode", TransferModes.ThroughCommandLine),
                    MsgPdfCreated = (int)settingsRegArea.GetValue("MsgPdfCreated", -1),
                    MsgFileUploadViaWinExplorer = (int)settingsRegArea.GetValue("MsgFileUploadViaWinExplorer", -1),
                    ClipboardFormat = (string)settingsRegArea.GetValue("Clipboard Format", ""),
                    ClientPath = (string)settingsRegArea.GetValue("Client Application", ""),
                    InstallationDirectory = (string)settingsRegArea.GetValue("Installation Directory", ""),
                };
                settingsRegArea.Close();
                return settings;
            }
            else
            {
                throw new Exception("Registry key doesn't exits: Software\\Nortetia");
            }
        }
    }
}
