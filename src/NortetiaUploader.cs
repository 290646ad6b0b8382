using System.Collections.Generic;
using System.Web.Script.Serialization;
using log4net;
using TorraNia.Auth;

namespace TorraNia
{
    /// <summary>
    /// Signs the user in and posts a file to the Nortetia upload service under the document's name.
    /// </summary>
    class NortetiaUploader
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(NortetiaUploader));

        private string uploadUrl;
        private string authUrl;
        private string apiKey;
        private string username;
        private string password;

        public NortetiaUploader(string uploadUrl, string authUrl, string apiKey, string username, string password)
        {
            this.uploadUrl = uploadUrl;
            this.authUrl = authUrl;
            this.apiKey = apiKey;
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// A refused sign-in or upload throws the WebException of the service's answer. True only
        /// when the service answers that it stored the document under its name.
        /// </summary>
        public bool UploadFileToNortetia(string documentName, string filePath)
        {
            string userId = new Authenticator(authUrl, apiKey).AuthenticateUser(username, password);

            string response;
            using (HttpPostClient client = new HttpPostClient(uploadUrl))
            {
                client.AppendField("api_key", "{0}", apiKey);
                client.AppendField("user_id", "{0}", userId);
                client.AppendFile("file", filePath, documentName);
                response = client.Post();
            }
            log.Debug("Upload response: " + response);

            Dictionary<string, object> answer = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(response);
            object document;
            return answer.TryGetValue("document", out document) &&
                documentName.Equals(((Dictionary<string, object>)document)["name"]);
        }
    }
}
