/*
 * Sign-in dialog that holds the service address, the service key and any stored credentials.
 * Pressing OK or Enter checks the credentials against the service, and the dialog closes with OK
 * only when the service accepts them. Username, Password and RememberMe then give the entered
 * values. Cancel or Escape closes the dialog with DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using log4net;
using TorraNia.Auth;

namespace TorraNia
{
    public class FrmLogin : Form
    {
        private static ILog log = LogManager.GetLogger(typeof(FrmLogin));

        private string authUrl;
        private string apiKey;
        private IContainer components;
        private Label lblEmail;
        private Label lblPassword;
        private TextBox txtEmail;
        private TextBox txtPassword;
        private CheckBox chkRememberMe;
        private Button btnOk;
        private Button btnCancel;

        public string Username { get { return this.txtEmail.Text; } }
        public string Password { get { return this.txtPassword.Text; } }
        public bool RememberMe { get { return this.chkRememberMe.Checked; } }

        public FrmLogin(string authUrl, string apiKey, string username, string password, bool enableRememberLogin)
        {
            this.authUrl = authUrl;
            this.apiKey = apiKey;
            InitializeComponent();
            this.txtEmail.Text = username;
            this.txtPassword.Text = password;
            // When remembering is turned off, the option is hidden, but RememberMe still reports
            // the state of the hidden box.
            this.chkRememberMe.Visible = enableRememberLogin;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                Authenticator authenticator = new Authenticator(this.authUrl, this.apiKey);
                // If the user id is null, the dialog stays open and shows no message; only a
                // non-null id closes it with OK.
                if (authenticator.AuthenticateUser(this.Username, this.Password) != null)
                {
                    this.DialogResult = DialogResult.OK;
                }
            }
            catch (WebException exc)
            {
                log.Error("User authentication failed.", exc);
                // The service marks a refused sign-in with a Status header of 401, which is shown
                // as a wrong username or password; any other web failure shows its own message.
                if (exc.Response != null && exc.Response.Headers.Get("Status") == "401")
                {
                    MessageBox.Show(this, CommonResource.IncorrectUsernameOrPassword, this.Text);
                }
                else
                {
                    MessageBox.Show(this, CommonResource.WebError + exc.Message, this.Text);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmLogin));
            this.lblEmail = new Label();
            this.lblPassword = new Label();
            this.txtEmail = new TextBox();
            this.txtPassword = new TextBox();
            this.chkRememberMe = new CheckBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // lblEmail
            //
            resources.ApplyResources(this.lblEmail, "lblEmail");
            this.lblEmail.Location = new Point(12, 15);
            this.lblEmail.Size = new Size(80, 20);
            //
            // lblPassword
            //
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Location = new Point(12, 45);
            this.lblPassword.Size = new Size(80, 20);
            //
            // txtEmail
            //
            this.txtEmail.Location = new Point(95, 12);
            this.txtEmail.Size = new Size(200, 20);
            //
            // txtPassword
            //
            this.txtPassword.Location = new Point(95, 42);
            this.txtPassword.Size = new Size(200, 20);
            this.txtPassword.UseSystemPasswordChar = true;
            //
            // chkRememberMe
            //
            resources.ApplyResources(this.chkRememberMe, "chkRememberMe");
            this.chkRememberMe.Location = new Point(95, 70);
            this.chkRememberMe.Size = new Size(200, 20);
            //
            // btnOk
            //
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Location = new Point(139, 100);
            this.btnOk.Size = new Size(75, 25);
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            //
            // btnCancel
            //
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(220, 100);
            this.btnCancel.Size = new Size(75, 25);
            //
            // FrmLogin
            //
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(310, 137);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.chkRememberMe);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLogin";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
