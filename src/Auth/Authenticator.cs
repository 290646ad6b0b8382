/*
 * Signs a user in against a remote service and returns the user id the service reports. The
 * constructor stores the endpoint and API key and installs a certificate check for the whole
 * process. AuthenticateUser then posts the credentials as a form and reads the id from the JSON
 * reply. The check also accepts a server certificate whose chain ends in a CA certificate kept in
 * the installation directory, which is read through PrinterDriverSettings.
 */
using log4net;
using TorraNia.Settings;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;


namespace TorraNia.Auth
{
    class Authenticator
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Authenticator));

        private string authUrl;
        private string apiKey;

        public Authenticator(string authUrl, string apiKey)
        {
            this.authUrl = authUrl;
            this.apiKey = apiKey;
            // ServicePointManager's callback is global, so each new instance replaces whatever
            // check was set before, for every HTTPS request in the process.
            configureSslCertificateChecking();
        }

        public string AuthenticateUser(string username, string password)
        {
            HttpWebRequest request = WebRequest.Create(authUrl) as HttpWebRequest;
            request.Headers["Authorization"] = "api_key " + apiKey;
            request.ContentType = "application/x-www-form-urlencoded";
            request.Method = "POST";

            // Both values are URL-encoded so characters such as & or = in a password cannot split
            // the form into extra fields.
            string param = string.Format("email={0}&password={1}", HttpUtility.UrlEncode(username), HttpUtility.UrlEncode(password));

            log.Debug("Sending authentication data.");
            using (Stream stream = request.GetRequestStream())
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(param);
                stream.Write(data, 0, data.Length);
                stream.Close();
            }

            string userId;
            // GetResponse throws a WebException for error status codes, so a rejected login
            // surfaces as an exception rather than as an empty id.
            using (Stream stream = request.GetResponse().GetResponseStream())
            {
                string response = new StreamReader(stream).ReadToEnd();
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                Dictionary<string, object> answer = (Dictionary<string, object>)serializer.DeserializeObject(response);
                // Expects a reply shaped like {"user":{"id":...}}; a missing key throws
                // KeyNotFoundException and a value that is not an object throws
                // InvalidCastException, while a numeric id such as 42 is returned as "42".
                Dictionary<string, object> user = (Dictionary<string, object>)answer["user"];
                userId = user["id"].ToString();
                stream.Close();
            }

            return userId;
        }

        private void configureSslCertificateChecking()
        {
            ServicePointManager.ServerCertificateValidationCallback =
            delegate(object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                if (sslPolicyErrors == SslPolicyErrors.None)
                {
                    return true;
                }
                else
                {
                    // Only a chain error on its own reaches the custom check; a name mismatch,
                    // alone or combined with a chain error, makes the flags differ and falls
                    // through to rejection.
                    if(sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)
                    {
                        X509Certificate2 nortetiaCaCert = new X509Certificate2(PrinterDriverSettings.read().InstallationDirectory + @"\nortetia-ca.crt");
                        X509Chain customChain = new X509Chain();
                        // The extra store lets Build find the local CA, and the flag keeps the
                        // unknown root from failing the build; revocation is not checked.
                        customChain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                        customChain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                        customChain.ChainPolicy.ExtraStore.Add(nortetiaCaCert);
                        bool chainBuilt = customChain.Build(new X509Certificate2(certificate));
                        if (!chainBuilt || customChain.ChainElements.Count == 0)
                        {
                            return false;
                        }
                        // The last chain element is the root, so the certificate is accepted only
                        // when that root is the locally stored CA, not merely any CA the flags
                        // allowed.
                        X509Certificate2 rootCert = customChain.ChainElements[customChain.ChainElements.Count - 1].Certificate;
                        return rootCert.Thumbprint == nortetiaCaCert.Thumbprint;
                    }

                    return false;
                }
            };
        }
    }
}
