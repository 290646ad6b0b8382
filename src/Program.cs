/*
 * Starts the application in one of two ways. With no arguments it runs the tray form, which stays
 * resident and waits for upload requests; with arguments it treats the first as a file path and
 * hands it to a running instance through WindowsExplorerRequestHandler, then returns.
 */
using System;
using System.Windows.Forms;
using log4net.Config;
using log4net;
using System.IO;
using System.Diagnostics;
using TorraNia;

namespace TorraNia
{
    static class Program
    {
        private static ILog log = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Logging is set up first so that startup failures are recorded as well.
            InitLog4Net();
            try
            {
                if (args.Length == 0)
                {
                    log.Debug("Initializing application with no params");

                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    log.Debug("Starting main form");
                    Application.Run(new FrmMain());
                }
                else
                {
                    log.Debug("Initializing application with parameters");
                    // Only the first argument is used; any further ones are ignored.
                    string filename = args[0];

                    log.DebugFormat("Passed filename: {0}", filename);

                    try
                    {
                        log.DebugFormat("Starting upload of: {0}", filename);
                        var uploadRequestHandler = new WindowsExplorerRequestHandler();
                        uploadRequestHandler.Upload(filename);
                        log.DebugFormat("Upload finished for: {0}", filename);
                    }
                    catch (Exception exc)
                    {
                        log.Error("Upload failure", exc);
                        MessageBox.Show(CommonResource.SettingsReadingFailed + exc.Message);
                        Application.Exit();
                    }
                }
            }
            catch (Exception exc)
            {
                // Catches failures that escape either branch, such as the rethrown settings error
                // from the FrmMain constructor; they are only logged.
                log.Fatal("error during application initialization", exc);
            }
        }

        private static void InitLog4Net()
        {
            // The configuration file is looked up in the current working directory, which need not
            // be the executable's folder; when it is absent no configuration is applied.
            string logXMLConfig = Directory.GetCurrentDirectory() + "\\LogConfig.xml";
            if (File.Exists(logXMLConfig))
            {
                XmlConfigurator.Configure(new FileInfo(logXMLConfig));
            }
        }
    }
}
