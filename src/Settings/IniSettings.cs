/*
 * Reads a print job description from an INI file and keeps the parts a later step needs: the
 * document name and the lists of temporary PDF and EMF files. read logs device, resolution,
 * orientation, paper, bin, page and copy details for diagnosis, but stores only those three
 * values. Strings come through readString and numbers through GetPrivateProfileInt, each falling
 * back to an empty string or 0 when a key is absent.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Text;


namespace TorraNia.Settings
{
    class IniSettings
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(IniSettings));

        public string DocumentName { get; set; }
        public string[] PDFFiles { get; set; }
        public string[] EMFFiles { get; set; }

        // Read a value from PrintTicket.ini
        private static String readString(string appName, string keyName, string inputIniFilePath)
        {
            // The 1024 bytes hold 512 two-byte characters, the size passed to the call, and the
            // empty default makes a missing key come back as an empty string.
            byte[] buffer = new byte[1024];
            Win32.GetPrivateProfileStringW(appName, keyName, "", buffer, 512, inputIniFilePath);
            // The whole buffer is decoded, so the text is followed by its terminator and zero
            // padding; splitting at the first '\0' keeps only the value.
            String data = new String(Encoding.Unicode.GetChars(buffer));
            return data.Split(new char[] { '\0' })[0];
        }

        public static IniSettings read(string inputIniFilePath)
        {
            // PdfFilesCount and pOrient are reused below for the page count, both file counts and
            // the collate text, so each holds its meaning only until the next assignment.
            int PdfFilesCount, i, nCopies, resH, resV;
            string pOrient;
            IniSettings iniSettings = new IniSettings();

            // Log full path of the configuration file
            log.Debug(".ini file path: " + inputIniFilePath);

            // read device name
            string PDeviceName = readString("Device", "DeviceName", inputIniFilePath);
            log.Debug("Device name = " + PDeviceName);

            // read documnet name
            string pDocName = readString("Document", "Name", inputIniFilePath);
            log.Debug("Document name = " + pDocName);
            iniSettings.DocumentName = pDocName;

            // read horizontal resolution
            resH = Win32.GetPrivateProfileInt("Document", "HorizontalResolution", 0, inputIniFilePath);
            log.Debug("Horizontal Resolution = " + resH + "dpi");

            // read vertical resolution
            resV = Win32.GetPrivateProfileInt("Document", "VerticalResolution", 0, inputIniFilePath);
            log.Debug("Vertical Resolution = " + resV + "dpi");

            // read orientation
            int orient = Win32.GetPrivateProfileInt("Document", "Orientation", 0, inputIniFilePath);
            if (orient == 1)
                pOrient = "Portrait";
            else if (orient == 2)
                pOrient = "Landscape";
            else
                pOrient = "?";
            log.Debug("Orientation = " + pOrient);

            // read paper size name
            string pPaperSizeName = readString("Document", "PaperSizeName", inputIniFilePath);

            // read paper dimension values (in tenths of mm)
            int PPaperWidth = Win32.GetPrivateProfileInt("Document", "PaperWidth", 0, inputIniFilePath);
            int PPaperLength = Win32.GetPrivateProfileInt("Document", "PaperLength", 0, inputIniFilePath);

            // Integer division drops the tenths, so a width of 2970 logs as 297mm.
            log.Debug("Paper Size = " + pPaperSizeName + " (" + (PPaperWidth / 10) + "mm x " + (PPaperLength / 10) + "mm)");

            // read paper bin name
            string pPaperBinName = readString("Document", "BinName", inputIniFilePath);

            log.Debug("Paper Bin = " + pPaperBinName);

            // read number of printed pages
            PdfFilesCount = Win32.GetPrivateProfileInt("Document", "Pages", 0, inputIniFilePath);
            log.Debug("Document Pages = " + PdfFilesCount);

            // read number of copies
            nCopies = Win32.GetPrivateProfileInt("Document", "Copies", 0, inputIniFilePath);
            log.Debug("Copies = " + nCopies);

            // read collate flag
            int fCollate = Win32.GetPrivateProfileInt("Document", "Collate", 0, inputIniFilePath);
            if (fCollate == 0)
                pOrient = "No";
            else
                pOrient = "Yes";
            log.Debug("Collate = " + pOrient);

            // PDF temporary files
            log.Debug("");
            // Files are listed as File0 to File{Count-1}; with Count 2 the loop reads File0 and
            // File1, and a Count of 0 or less, or a missing section, yields an empty array.
            PdfFilesCount = Win32.GetPrivateProfileInt("PDF", "Count", 0, inputIniFilePath);
            List<string> files = new List<string>();
            if (PdfFilesCount > 0)
            {
                log.Debug("PDF files (" + PdfFilesCount + "):");
                for (i = 0; i < PdfFilesCount; i++)
                {
                    string pdfFile = readString("PDF", string.Format("File{0}", i), inputIniFilePath);
                    log.Debug("PDF file: " + pdfFile);
                    files.Add(pdfFile);
                }
            }
            iniSettings.PDFFiles = files.ToArray();
            // ToArray has already copied the names into a new array, so clearing lets the list be
            // reused for the EMF files without touching PDFFiles.
            files.Clear();

            // EMF temporary files
            PdfFilesCount = Win32.GetPrivateProfileInt("EMF", "Count", 0, inputIniFilePath);
            if (PdfFilesCount > 0)
            {
                log.Debug("EMF files (" + PdfFilesCount + "):");
                for (i = 0; i < PdfFilesCount; i++)
                {
                    string emfFile = readString("EMF", string.Format("File{0}", i), inputIniFilePath);
                    log.Debug("PDF file: " + emfFile);
                    files.Add(emfFile);
                }
            }
            // EMFFiles is never null; like PDFFiles it is an empty array when no files are listed.
            iniSettings.EMFFiles = files.ToArray();

            return iniSettings;
        }
    }
}
