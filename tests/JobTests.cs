/*
 * xUnit tests that drive FrmMain the way the print driver does. They write print tickets into a
 * temporary folder, hand them to WndProc, and then look for uploaded copies under the folder named
 * by NORTETIA_UPLOADS. Each test gets its own folder and a unique document name, so uploads from
 * one test can't match another's. Parallel runs are turned off because all tests share the stored
 * user settings and the clipboard.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Net;
using System.Web.Util;
using System.Windows.Forms;
using log4net.Appender;
using log4net.Config;
using TorraNia.Auth;
using TorraNia.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorraNia.Tests
{
    public class JobTests : IDisposable
    {
        /// <summary>
        /// This account must exist on the test service; Remember stores it, and the authenticator
        /// test expects user id 7 for it.
        /// </summary>
        private const string Email = "user@nortetia.example";
        private const string Password = "secret";

        /// <summary>FrmMain as the program creates it; Receive hands it a window message.</summary>
        class MainForm : FrmMain
        {
            public void Receive(int msg, IntPtr lParam)
            {
                // Reading Handle creates the window if it doesn't exist yet, and WndProc is called
                // directly rather than posted, so the message is handled before Receive returns.
                Message m = Message.Create(Handle, msg, IntPtr.Zero, lParam);
                WndProc(ref m);
            }
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The name is unique per test, so Uploaded finds only this test's files.
        /// </summary>
        private readonly string document = "Report " + Guid.NewGuid().ToString("N");
        private readonly PrinterDriverSettings driver = PrinterDriverSettings.read();
        private MainForm form;

        static JobTests()
        {
            // Under Mono, System.Web's encoder swaps in the web configuration system on first use,
            // after which ConfigurationManager.AppSettings is empty. The program reads its settings
            // once before that; these tests start FrmMain many times in one process.
            HttpEncoder.Current = new HttpEncoder();
        }

        public JobTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // form is null in tests that never open it; the recursive delete removes whatever the
            // form left behind.
            form?.Close();
            Directory.Delete(dir, true);
        }

        private static void Remember()
        {
            // Stores the credentials through the same loader the program uses, so FrmMain finds a
            // remembered user at start and signs in.
            SettingsLoader settings = SettingsLoader.Load();
            settings.Username = Email;
            settings.Password = Password;
            settings.Store();
        }

        private void StartSignedIn()
        {
            Remember();
            form = new MainForm();
            form.Show();
        }

        private Control Find(string name)
        {
            // Searches only the form's direct children; Single fails on zero matches or on
            // several.
            return form.Controls.Find(name, false).Single();
        }

        /// <summary>Writes a print ticket naming two PDFs and an EMF, as the driver does.</summary>
        private string[] PrintTicket(string folder = null)
        {
            // files[0] and files[1] are the PDFs, files[2] is the EMF and files[3] is the ticket
            // that lists them.
            string[] files = new[] { "page0.pdf", "page1.pdf", "page0.emf", "ticket.ini" }.Select(f => Path.Combine(folder ?? dir, f)).ToArray();
            // Each PDF's text contains the document name, so uploads from different tests differ
            // in content as well as name.
            File.WriteAllText(files[0], "%PDF-1.4 first " + document);
            File.WriteAllText(files[1], "%PDF-1.4 second " + document);
            File.WriteAllText(files[2], "EMF");
            // INI sections give the document name and, for each kind, a Count plus File0, File1
            // and so on with full paths.
            File.WriteAllText(files[3], string.Format("[Document]\nName={0}\n[PDF]\nCount=2\nFile0={1}\nFile1={2}\n[EMF]\nCount=1\nFile0={3}\n",
                document, files[0], files[1], files[2]));
            return files;
        }

        private void SendCopyData(int kind, string text)
        {
            Win32.COPYDATASTRUCT data;
            data.dwData = new IntPtr(kind);
            // Counts bytes of UTF-16: "abc" gives 6, and the terminator that StringToHGlobalUni
            // adds is not counted.
            data.cbData = text.Length * 2;
            data.lpData = Marshal.StringToHGlobalUni(text);
            IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(data));
            Marshal.StructureToPtr(data, lParam, false);
            form.Receive(Win32.WM_COPY_DATA, lParam);
        }

        private static string[] Uploaded(string name)
        {
            string uploads = Environment.GetEnvironmentVariable("NORTETIA_UPLOADS");
            // Sorting by content keeps the order independent of upload order: "%PDF-1.4 first …"
            // sorts before "%PDF-1.4 second …", which matches pdfs.
            return Directory.GetFiles(uploads, name, SearchOption.AllDirectories).Select(File.ReadAllText).OrderBy(t => t).ToArray();
        }

        [Fact]
        public void StartShowsAboutBox()
        {
            form = new MainForm();

            Assert.Equal("Nortetia Print Driver", form.Text);
            Assert.Equal("TorraNia 1.0.0.0", Find("lblProductName").Text);
            Assert.Equal("www.nortetia.example", Find("lnkNortetia").Text);
        }

        [Fact]
        public void RememberedUserIsSignedInAtStartAndLogoutSignsOut()
        {
            StartSignedIn();

            Button login = (Button)Find("btnLogin");
            Assert.Equal("Logout", login.Text);
            // PerformClick does nothing unless the button can be selected, so the form is shown
            // and restored first.
            form.Show();
            form.WindowState = FormWindowState.Normal;
            login.PerformClick();
            Assert.Equal("Login", login.Text);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(230)] // temporary paths longer than 255 characters
        public void PrintTicketUploadsEveryPdfAndDeletesTemporaryFiles(int folderNameLength)
        {
            StartSignedIn();
            // With 230 characters the folder alone adds 230 to the temporary path and the
            // 32-character guid folder, so every path is longer than 255 characters.
            string folder = Directory.CreateDirectory(Path.Combine(dir, new string('p', folderNameLength))).FullName;
            string[] files = PrintTicket(folder);

            // The contents are read before the message is sent because handling the ticket deletes
            // the files.
            string[] pdfs = { File.ReadAllText(files[0]), File.ReadAllText(files[1]) };

            SendCopyData(driver.MsgPdfCreated, files[3]);

            Assert.Equal(pdfs, Uploaded(document + ".pdf"));
            // The folder must be empty, so the EMF and the ticket are deleted along with the PDFs
            // even though only the PDFs are uploaded.
            Assert.Empty(Directory.GetFiles(folder));
        }

        [Fact]
        public void PrintTicketFromClipboardIsUploaded()
        {
            StartSignedIn();
            string[] files = PrintTicket();
            // xclip puts the ticket path on the clipboard under the format name the driver
            // registers.
            Process xclip = Process.Start(new ProcessStartInfo("xclip", "-selection clipboard -t \"" + driver.ClipboardFormat + "\"")
                { UseShellExecute = false, RedirectStandardInput = true });
            xclip.StandardInput.Write(files[3]);
            xclip.StandardInput.Close();
            xclip.WaitForExit();

            // The message carries no data, so the ticket path has to come from the clipboard.
            form.Receive(driver.MsgPdfCreated, IntPtr.Zero);

            Assert.Equal(2, Uploaded(document + ".pdf").Length);
            Assert.Empty(Directory.GetFiles(dir));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FileFromFileManagerIsUploadedUnderItsName(bool openInReader)
        {
            StartSignedIn();
            string file = Path.Combine(dir, document + ".txt");
            File.WriteAllText(file, "notes");

            // A using over null does nothing, so the same statement covers the case without an
            // open reader; with true, the file is held open while it is sent.
            using (openInReader ? File.OpenRead(file) : null)
                SendCopyData(driver.MsgFileUploadViaWinExplorer, file);

            // Uploaded searches for the bare document name, so the file is expected to be stored
            // without its .txt extension.
            Assert.Equal(new[] { "notes" }, Uploaded(document));
        }

        [Fact]
        public void RefusedUploadStoresNothingAndStillDeletesTemporaryFiles()
        {
            MemoryAppender log = new MemoryAppender();
            BasicConfigurator.Configure(log);
            StartSignedIn();
            // settingsLoader is private, so reflection fetches the form's own instance; changing
            // its key makes the service refuse the upload.
            SettingsLoader settings = (SettingsLoader)typeof(FrmMain).GetField("settingsLoader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            settings.ApplicationSettings.ApiKey = "revoked";
            string[] files = PrintTicket();

            SendCopyData(driver.MsgPdfCreated, files[3]);

            Assert.Empty(Uploaded(document + ".pdf"));
            Assert.Empty(Directory.GetFiles(dir));
            Assert.Contains(log.GetEvents(), e => e.RenderedMessage == "The user entered the wrong username and password.");
        }

        [Fact]
        public void ConfigWithoutRememberLoginKeyLeavesOptionOff()
        {
            string config = Path.Combine(dir, "TorraNia.exe.config");
            // Renaming the key in a copy of the test configuration leaves enableRememberLogin
            // absent.
            File.WriteAllText(config, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("enableRememberLogin", "unknown"));
            AppDomain domain = AppDomain.CreateDomain("config", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });

            // The callback runs inside the new domain, so the result comes back through SetData
            // and GetData; LoadSettings is static, so no test instance has to cross domains.
            domain.DoCallBack(LoadSettings);

            Assert.Equal(false, domain.GetData("EnableRememberLogin"));
            AppDomain.Unload(domain);
        }

        private static void LoadSettings()
        {
            AppDomain.CurrentDomain.SetData("EnableRememberLogin", SettingsLoader.Load().ApplicationSettings.EnableRememberLogin);
        }

        [Fact]
        public void AuthenticatorAcceptsKnownAccountAndRefusesWrongPassword()
        {
            AppSettings settings = AppSettings.read();
            Authenticator authenticator = new Authenticator(settings.AuthURL, settings.ApiKey);

            Assert.Equal("7", authenticator.AuthenticateUser(Email, Password));
            WebException refused = Assert.Throws<WebException>(() => authenticator.AuthenticateUser(Email, "wrong"));
            // This 401 Status header is the one FrmLogin checks to report a wrong username or
            // password.
            Assert.Equal("401", refused.Response.Headers.Get("Status"));
        }

        [Fact]
        public void RememberedCredentialsAreKeptEncrypted()
        {
            Remember();

            // The stored value must differ from the plain password, yet SettingsLoader.Load must
            // give the plain password back.
            Assert.NotEqual(Password, Properties.Settings.Default.password);
            SettingsLoader loaded = SettingsLoader.Load();
            Assert.Equal(Email, loaded.Username);
            Assert.Equal(Password, loaded.Password);
        }
    }
}
