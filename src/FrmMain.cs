/*
 * Keeps a hidden tray window that takes upload requests from the printer driver and from Windows
 * Explorer and sends the files to the upload service with the user's credentials. The constructor
 * loads settings and applies their culture before building controls, then starts the update check;
 * Load reads printer-driver settings and tries a silent login with stored credentials. WndProc
 * receives each request as WM_COPYDATA or as a clipboard notice, prompts for login when nobody is
 * signed in, then uploads. The username, password and rememberMe fields are shared by all paths
 * and are cleared after each job unless remember-login is enabled and was chosen.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using TorraNia.Auth;
using TorraNia.Settings;
using TorraNia.Properties;
using System.Globalization;
using TorraNia;
using System.IO;
using Microsoft.Win32;
using System.Security.Permissions;
using log4net;
using System.Diagnostics;
using AppLimit.NetSparkle;
using System.Net;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Script.Serialization;

namespace TorraNia {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class FrmMain : Form
    {
        private static ILog log = LogManager.GetLogger(typeof(FrmMain));

        /// <summary>
        /// Application settings, including the stored username and password that the silent login,
        /// the login dialog and Logout read and write.
        /// </summary>
        private TorraNia.Settings.SettingsLoader settingsLoader;
        /// <summary>
        /// Message identifiers and the clipboard format name that WndProc compares incoming
        /// messages with; filled in FrmMain_Load.
        /// </summary>
        private TorraNia.Settings.PrinterDriverSettings printerDriverSettings;
        /// <summary>
        /// Credentials of the current session; a non-empty username is what counts as logged in
        /// (see AreCredentialsInserted).
        /// </summary>
        private string username;
        private string password;
        /// <summary>
        /// True when the session credentials came from storage or the user ticked remember-me;
        /// together with the EnableRememberLogin setting it decides whether a job ends with Logout.
        /// </summary>
        private bool rememberMe;
        /// <summary>
        /// Update checker started in the constructor and stopped in FrmMain_FormClosing.
        /// </summary>
        private Sparkle appUpdater;
        private IContainer components;
        private NotifyIcon sysTray;
        private ContextMenuStrip sysTrayContextMenu;
        private ToolStripMenuItem exitToolStripMenuItem;
        private LinkLabel lnkNortetia;
        private Label lblProductName;
        private Label lblCopyright;
        private Button btnLogin;
        private PictureBox picLogo;
        private const int DC_PAPERS = 2;
        private const int DC_PAPERSIZE = 3;
        private const int DC_PAPERNAMES = 16;

        public FrmMain(){
            try
            {
                // initialize settings
                this.settingsLoader = SettingsLoader.Load();
            }
            catch (Exception exc)
            {
                // A settings failure ends startup: after the message the exception is rethrown, so
                // the constructor never completes, Application.Run in Program is never reached and
                // Program's outer handler logs the error.
                MessageBox.Show(CommonResource.SettingsReadingFailed + exc.Message);
                Application.Exit();
                throw;
            }

            // set globally the user interface culture from the application settings
            CultureInfo culture = new CultureInfo(this.settingsLoader.ApplicationSettings.Culture);
            // Both cultures are set before InitializeComponent because ApplyResources there picks
            // localized texts by the current UI culture; set later, the controls would keep the
            // default language.
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            
            InitializeComponent();
            
            // Initialize log
            log.Info(String.Format("Starting {0}, {1}", AssemblyAttributesAccessor.AssemblyProduct, AssemblyAttributesAccessor.AssemblyVersion));

            log.Info(String.Format("Culture: {0}", culture.ToString()));

            InitApplicationUpdater();

            LoadAboutData();
        }

        private void InitApplicationUpdater()
        {
            log.Info("Initializing NetSparkle application uploader.");
            // The update feed address comes from settings; the loop checks every 30 minutes and
            // runs until StopLoop is called when the form closes.
            this.appUpdater = new Sparkle(this.settingsLoader.ApplicationSettings.AppUpdateURL);
            this.appUpdater.ShowDiagnosticWindow = false;
            this.appUpdater.EnableSilentMode = false;
            this.appUpdater.StartLoop(true, true, TimeSpan.FromMinutes(30));
            log.Info("Done.");
        }

        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.appUpdater.StopLoop();
        }

        private void LoadAboutData()
        {
            lblProductName.Text = AssemblyAttributesAccessor.AssemblyProduct + " " + AssemblyAttributesAccessor.AssemblyVersion;
            lblCopyright.Text = "Example Software d.o.o. " + '©' + " 2015";
            lnkNortetia.Text = AssemblyAttributesAccessor.AssemblyDescription;
        }

        private void FrmMain_Load(object sender, EventArgs e)
        {
            // Printer-driver settings are read before any request is handled, because WndProc
            // compares every WM_COPYDATA and clipboard message with them.
            this.LoadPrinterDriverSettings();
            // Silent login is tried only when remember-login is enabled and both stored values are
            // non-null and not blank; whitespace-only values count as missing.
            if (this.settingsLoader.ApplicationSettings.EnableRememberLogin && this.settingsLoader.Username != null && 
                this.settingsLoader.Password != null && this.settingsLoader.Username.Trim() != "" &&
                this.settingsLoader.Password.Trim() != "")
            {
                try
                {
                    Authenticator authenticator = new Authenticator(settingsLoader.ApplicationSettings.AuthURL, settingsLoader.ApplicationSettings.ApiKey);
                    // A non-null result from AuthenticateUser is taken as success; only then are
                    // the stored credentials copied into the session and rememberMe set, so a
                    // rejected pair leaves the user logged out.
                    if (authenticator.AuthenticateUser(
                        this.settingsLoader.Username, this.settingsLoader.Password) != null) {
                        this.username = this.settingsLoader.Username;
                        this.password = this.settingsLoader.Password;
                        this.rememberMe = true;
                    }
                    // The button label is refreshed whether or not authentication succeeded; when
                    // an exception is thrown this call is skipped and the label stays as
                    // InitializeComponent set it.
                    UpdateLoginButtonLabel();
                }
                catch(Exception exc)
                {
                    // A failure here is only logged at debug level, with no message box, so
                    // startup continues and the user can log in later.
                    log.Debug("User authentication failed at startup: " + exc.Message);
                   
                }
            }
        }
        #region override main form

        private void FrmMain_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window; with ShowInTaskbar off, double-clicking the tray icon
            // is then the way back to it.
            if (WindowState == FormWindowState.Minimized)
            {
                log.Debug("Hiding TorraNia application.");
                Hide();
            }
        }

        private void sysTray_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            log.Debug("Showing TorraNia application.");
            Show();
            // Show alone would leave the window minimized, so the state is reset to Normal.
            WindowState = FormWindowState.Normal;
        }

        #endregion
        #region Implement login and file uploading

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // The button toggles: with no session it opens the login dialog, otherwise it logs
            // out.
            if (AreCredentialsInserted() == false)
            {
                this.ShowLoginForm();
            } else
            {
                this.Logout();
            }
        }

        private void LoadPrinterDriverSettings()
        {
            try
            {
                this.printerDriverSettings = PrinterDriverSettings.read();
            }
            catch (Exception exc)
            {
                // On failure the error is shown and logged and Application.Exit is requested;
                // nothing is rethrown, so FrmMain_Load carries on after this call.
                MessageBox.Show(CommonResource.PrinterDriverSettingsFailed);
                log.Error("Printer driver settings reading failed.", exc);

                Application.Exit();
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x200;
                return cp;
            }
        }

        /// <summary>
        /// Handles one print job described by an .ini file: reads it, makes sure a session exists,
        /// uploads every PDF it lists and finally deletes the job's temporary EMF, PDF and .ini
        /// files.
        /// </summary>
        private void LoginAndUploadConvertedPdfFile(string inputIniFilePath)
        {
            IniSettings iniSettings = null;
            try
            {
                log.Debug("Loading the settings from the .ini file: " + inputIniFilePath);
                iniSettings = IniSettings.read(inputIniFilePath);
            }
            catch (Exception exc)
            {
                log.Error("Loading of the .ini settings failed.", exc);
                // If the .ini cannot be read nothing is uploaded or deleted, since the lists of
                // temporary files come from it.
                return;
            }

            try
            {
                // The second check below is needed because the login dialog can be cancelled,
                // leaving no session; then nothing is uploaded but the cleanup still runs.
                if (AreCredentialsInserted() == false)
                {
                    log.Debug("Authenticating user.");
                    this.ShowTrayIconInfo(CommonResource.HaveToEnterAuthenticationCredentials, ToolTipIcon.Error);
                    this.ShowLoginForm();
                }

                if (AreCredentialsInserted())
                {
                    
                    log.Debug("Uploading file to Nortetia.");

                    // Upload pdf file
                    foreach (string pdfFilename in iniSettings.PDFFiles)
                    {
                        // Every PDF in the list is sent under the same document name from the
                        // .ini. Invoice becomes Invoice.pdf and Invoice.pdf stays as it is, but
                        // the check is case-sensitive, so Invoice.PDF becomes Invoice.PDF.pdf.
                        string documentName = iniSettings.DocumentName;

                        if (!documentName.EndsWith(".pdf"))
                        {
                            documentName += ".pdf";
                        }

                        // The upload method catches and reports its own errors, so one failed file
                        // does not stop the remaining ones.
                        UploadFileToNortetia(documentName, pdfFilename);
                    }

                    log.Debug("Uploading finished.");
                }
            }
            catch (Exception exc)
            {
                log.Error("Login/file uploading failed.", exc);
            }
            finally
            {
                // Delete the temporary files.
                log.Debug("Deleting the temporary files.");
                // Each deletion has its own try so one file that cannot be removed does not keep
                // the others on disk; files already gone are skipped by the Exists check.
                foreach (string tmpEmfFile in iniSettings.EMFFiles)
                {
                    try
                    {
                        if (File.Exists(tmpEmfFile))
                        {
                            File.Delete(tmpEmfFile);
                        }
                    }
                    catch (Exception exc)
                    {
                        log.Error(String.Format("Temporary file removal failed: emfFile={0}", tmpEmfFile), exc);
                    }
                }

                foreach (string tmpPdfFile in iniSettings.PDFFiles)
                {
                    try
                    {
                        if (File.Exists(tmpPdfFile))
                        {
                            File.Delete(tmpPdfFile);
                        }

                        // The .ini file is removed inside the PDF loop, so it goes on the first
                        // pass and stays on disk when the .ini lists no PDFs.
                        if (File.Exists(inputIniFilePath))
                        {
                            File.Delete(inputIniFilePath);
                        }
                    }
                    catch (Exception exc)
                    {
                        log.Error(String.Format("Temporary file removal failed: pdfFile={0}, inputIniFilePath={1}", tmpPdfFile, inputIniFilePath), exc);
                    }
                }

                // Unless remember-login is enabled and was chosen, the session lasts for this one
                // job and the next job prompts again.
                if (!this.settingsLoader.ApplicationSettings.EnableRememberLogin || !this.rememberMe)
                {
                    this.Logout();
                }
            }
        }

        private string ExtractFilenameFromDocumentName(String documentName)
        {
            String justFileName = documentName;
            
            int lastPrintIndex = documentName.LastIndexOf(" - ");
            if (lastPrintIndex != -1) {
                justFileName = justFileName.Substring(0, lastPrintIndex);
            }

            int lastDotIndex = justFileName.LastIndexOf(".");
            if (lastDotIndex != -1) {
                justFileName = justFileName.Substring(0, lastDotIndex);
            }
            
            return justFileName;
        }

        /// <summary>
        /// Uploads a single file named from Windows Explorer; unlike the print-job path it deletes
        /// nothing and shows failures in a message box as well as logging them.
        /// </summary>
        private void LoginAndUploadFile(string filePath)
        {
            try
            {
                if (AreCredentialsInserted() == false)
                {
                    log.Debug("Authenticating user.");
                    this.ShowLoginForm();
                }

                if (AreCredentialsInserted())
                {
                    log.Debug("Uploading file to Nortetia: " + filePath);
                    // The document name is the file name without extension: C:\Docs\report.docx is
                    // sent as report.
                    UploadFileToNortetia(Path.GetFileNameWithoutExtension(filePath), filePath);

                    log.Debug("Uploading finished.");
                }
            }
            catch (Exception exc)
            {
                log.Error("Login/file uploading failed.", exc);

                MessageBox.Show(CommonResource.LoginFileUploadingFailed + exc.Message,
                                    CommonResource.TitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {

                if (!this.settingsLoader.ApplicationSettings.EnableRememberLogin || !this.rememberMe)
                {
                    this.Logout();
                }
            }
        }

        /// <summary>
        /// Sends one file with the session credentials and reports progress and outcome as tray
        /// balloons; every exception is caught here, so callers never see upload errors.
        /// </summary>
        private void UploadFileToNortetia(string documentName, string filePath)
        {
            log.Info("Adding file " + documentName + " to Nortetia");
            // create the balloon with the mesage
            this.ShowTrayIconInfo(CommonResource.AddingFileToNortetia + documentName, ToolTipIcon.Info);

            try
            {
                // The wait cursor is restored in finally, whatever the outcome.
                this.Cursor = Cursors.WaitCursor;

                // A null, empty or blank path becomes an error that the general handler below
                // shows together with the document name.
                if (filePath == null || filePath.Trim().Equals(""))
                    throw new Exception("The document you want to send does not exist: ");

               NortetiaUploader nortetiaUploaderInstance = new NortetiaUploader(
                   settingsLoader.ApplicationSettings.UploadURL,
                   settingsLoader.ApplicationSettings.AuthURL,
                   settingsLoader.ApplicationSettings.ApiKey,
                   this.username,
                   this.password
               );

               // A false result is turned into an exception so that the same handler reports it.
               if (!nortetiaUploaderInstance.UploadFileToNortetia(documentName, filePath)) {
		            throw new Exception("There was an error while sending your file to Nortetia: ");
	           }

               log.Info("File " + documentName + " added to Nortetia");
               
               ShowTrayIconInfo(CommonResource.FileAddedToNortetia + documentName, ToolTipIcon.Info);
            }
            catch (WebException exceptionWeb)
            {
	            // Only a response carrying a Status header equal to 401 is reported as wrong
	            // credentials; a WebException without a response, such as a failed connection,
	            // gets the generic web-error message.
	            if ((exceptionWeb.Response != null) && 
                    (exceptionWeb.Response.Headers.Get("Status") == "401"))
	            {
                    log.Error("The user entered the wrong username and password.");
                    ShowTrayIconInfo(CommonResource.IncorrectUsernameOrPassword, ToolTipIcon.Error);
	            } else
	            {
                    log.Error("Web error.", exceptionWeb);
                    this.ShowTrayIconInfo(CommonResource.WebError + exceptionWeb.Message, ToolTipIcon.Error);
	            }
            } catch (Exception e)
            {
                // The document name is appended to the message in both the log entry and the
                // balloon.
                log.Error(e.Message + " " + documentName, e);
                ShowTrayIconInfo(e.Message + " " + documentName, ToolTipIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void ShowTrayIconInfo(String message, ToolTipIcon icon)
        {
            this.sysTray.ShowBalloonTip(1000, "Nortetia Print Driver", message, icon);
        }

        private void btnCheckForUpdate_Click(object sender, EventArgs e)
        {
        }



        #endregion

        /// <summary>
        /// Entry point for work from other processes. WM_COPYDATA is tagged by dwData:
        /// MsgPdfCreated means lpData holds a null-terminated UTF-16 path to a print job's .ini
        /// file, MsgFileUploadViaWinExplorer means it holds a file path from Explorer, and any
        /// other tag is ignored. The job runs synchronously here, so a sender using SendMessage
        /// waits until login and upload have finished.
        /// </summary>
        [PermissionSet(SecurityAction.Demand, Name="FullTrust")]
        protected override void WndProc(ref System.Windows.Forms.Message m) {
            switch (m.Msg) {
                case Win32.WM_COPY_DATA: {
                    log.Debug("WM_COPYDATA message recived.");
                    Win32.COPYDATASTRUCT copyStruct =
                            (Win32.COPYDATASTRUCT)m.GetLParam(typeof(Win32.COPYDATASTRUCT));
                    log.Debug("print driver message data: " + copyStruct.dwData.ToInt32().ToString());
                    log.Debug(this.printerDriverSettings.MsgPdfCreated.ToString());
                    
                    if (copyStruct.dwData.ToInt32() == this.printerDriverSettings.MsgPdfCreated) {
                        string iniFile = Marshal.PtrToStringUni(copyStruct.lpData);
                        this.LoginAndUploadConvertedPdfFile(iniFile);
                    } else if (copyStruct.dwData.ToInt32() == this.printerDriverSettings.MsgFileUploadViaWinExplorer) {
                        // cbData is a byte count of UTF-16 text, two bytes per character, and the
                        // sender in WindowsExplorerRequestHandler counts no terminator; cutting
                        // the string to cbData / 2 characters drops whatever follows. A
                        // 13-character path gives cbData 26 and length 13.
                        int length = copyStruct.cbData / 2;
                        string filePath = Marshal.PtrToStringUni(copyStruct.lpData);
                        filePath = filePath.Substring(0, length);
                        this.LoginAndUploadFile(filePath);
                    }
                } break;
                default:
                    // Handling the response from the clipborad
                    if ((m.Msg >= 0x8000) &&
                        (m.Msg <= 0xBFFF)) {
                        log.Debug("Message from the clipboard received.");
                        
                        if (m.Msg == this.printerDriverSettings.MsgPdfCreated) {
                            // Without a format name nothing can be registered, so the user is told
                            // and the message does not reach the base handler.
                            if (this.printerDriverSettings.ClipboardFormat.Length == 0) {
                                MessageBox.Show(CommonResource.ClipboardFormatUndefined, this.Text);
                                return;
                            }
                            // RegisterClipboardFormat returns the same number for the same name in
                            // every process, so this matches the format the writer registered.
                            int clipFormat = Win32.RegisterClipboardFormat(this.printerDriverSettings.ClipboardFormat);
                            if (Win32.OpenClipboard(0) == 0) {
                                MessageBox.Show(CommonResource.FailedToOpenClipboard, this.Text);
                                return;
                            }
                            IntPtr hMem = Win32.GetClipboardData(clipFormat);
                            if (IntPtr.Zero.Equals(hMem)) {
                                MessageBox.Show(CommonResource.FailedToGetClipboardData, this.Text);
                                Win32.CloseClipboard();
                                return;
                            }
                            // The clipboard text is read as ANSI, and the clipboard is closed
                            // before the upload so it is not held open during the login dialog and
                            // the network transfer.
                            string iniFile = Marshal.PtrToStringAnsi(hMem);
                            Win32.CloseClipboard();
                            this.LoginAndUploadConvertedPdfFile(iniFile);
                        } 
                    }
                    break;
            }
            // Every message, handled WM_COPYDATA included, reaches the base handler except after
            // the early returns in the clipboard branch.
            base.WndProc(ref m);
        }
        
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            log.Debug("Exiting application.");
            Application.Exit();
        }

        private void lnkNortetia_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://nortetia.example");
        }

        /// <summary>
        /// Shows a modal login dialog, pre-filled with stored credentials only when remember-login
        /// is enabled. On OK the session credentials are taken from it and, if remember-me was
        /// ticked, also written to settings with Store; on cancel nothing changes.
        /// </summary>
        private void ShowLoginForm()
        {
            FrmLogin loginForm;
            if (this.settingsLoader.ApplicationSettings.EnableRememberLogin)
            {
                loginForm = new FrmLogin(settingsLoader.ApplicationSettings.AuthURL, settingsLoader.ApplicationSettings.ApiKey, this.settingsLoader.Username, this.settingsLoader.Password, this.settingsLoader.ApplicationSettings.EnableRememberLogin);
            }
            else
            {
                loginForm = new FrmLogin(settingsLoader.ApplicationSettings.AuthURL, settingsLoader.ApplicationSettings.ApiKey, null, null, this.settingsLoader.ApplicationSettings.EnableRememberLogin);
            }

            // TopMost keeps the dialog in front even though this form is usually hidden in the
            // tray.
            loginForm.TopMost = true;
            loginForm.ShowDialog(this);

            if (loginForm.DialogResult == DialogResult.OK)
            {
                this.username = loginForm.Username;
                this.password = loginForm.Password;


                if (loginForm.RememberMe)
                {
                    this.rememberMe = true;
                    this.settingsLoader.Username = loginForm.Username;
                    this.settingsLoader.Password = loginForm.Password;
                    this.settingsLoader.Store();
                }
                UpdateLoginButtonLabel();
            }
        }

        /// <summary>
        /// Both label texts come from the form's resources, so they follow the UI culture set in
        /// the constructor.
        /// </summary>
        private void UpdateLoginButtonLabel()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmMain));
            if (AreCredentialsInserted() == false)
            {
                this.btnLogin.Text = (string)resources.GetObject("btnLogin.Text");
            } else
            {
                this.btnLogin.Text = (string)resources.GetObject("btnLogin.Text.Logout");
            }
        }

        /// <summary>
        /// Clears the session and the copies held in settingsLoader alike; Store is not called
        /// here.
        /// </summary>
        private void Logout()
        {
            this.username = null;
            this.password = null;
            this.settingsLoader.Username = null;
            this.settingsLoader.Password = null;
            this.rememberMe = false;
            UpdateLoginButtonLabel();
        }

        /// <summary>
        /// Only the username decides; the password is not checked.
        /// </summary>
        private bool AreCredentialsInserted()
        {
            return this.username != null && this.username != "";
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls from localized resources; the form starts minimized and outside the
		/// taskbar, its tray icon's menu offers Exit, and the Load, FormClosing and Resize handlers
		/// are wired here.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.sysTray = new System.Windows.Forms.NotifyIcon(this.components);
            this.sysTrayContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lnkNortetia = new System.Windows.Forms.LinkLabel();
            this.lblProductName = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.btnLogin = new System.Windows.Forms.Button();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.sysTrayContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // sysTray
            // 
            this.sysTray.ContextMenuStrip = this.sysTrayContextMenu;
            resources.ApplyResources(this.sysTray, "sysTray");
            this.sysTray.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.sysTray_MouseDoubleClick);
            // 
            // sysTrayContextMenu
            // 
            this.sysTrayContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.sysTrayContextMenu.Name = "sysTrayContextMenu";
            this.sysTrayContextMenu.ShowImageMargin = false;
            resources.ApplyResources(this.sysTrayContextMenu, "sysTrayContextMenu");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // lnkNortetia
            // 
            resources.ApplyResources(this.lnkNortetia, "lnkNortetia");
            this.lnkNortetia.Name = "lnkNortetia";
            this.lnkNortetia.TabStop = true;
            this.lnkNortetia.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNortetia_LinkClicked);
            // 
            // lblProductName
            // 
            resources.ApplyResources(this.lblProductName, "lblProductName");
            this.lblProductName.Name = "lblProductName";
            // 
            // lblCopyright
            // 
            resources.ApplyResources(this.lblCopyright, "lblCopyright");
            this.lblCopyright.Name = "lblCopyright";
            // 
            // btnLogin
            // 
            resources.ApplyResources(this.btnLogin, "btnLogin");
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // picLogo
            // 
            resources.ApplyResources(this.picLogo, "picLogo");
            this.picLogo.Name = "picLogo";
            this.picLogo.TabStop = false;
            // 
            // FrmMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.picLogo);
            this.Controls.Add(this.lnkNortetia);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.lblProductName);
            this.Controls.Add(this.lblCopyright);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmMain";
            this.ShowInTaskbar = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.Resize += new System.EventHandler(this.FrmMain_Resize);
            this.sysTrayContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

       	}
	}	
}
