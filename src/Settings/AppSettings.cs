/*
 * Copies the application's appSettings entries from the config file into a settings object in one
 * call.
 */
using log4net;
using System;
using System.Configuration;


namespace TorraNia.Settings
{
    class AppSettings
    {
        public String AuthURL { get; set; }
        public String UploadURL { get; set; }
        public String AppUpdateURL { get; set; }
        public String Culture { get; set; }
        public String ApiKey { get; set; }
        public bool EnableRememberLogin { get; set; }

        /// <summary>
        /// Each call reads the configuration again and returns a new object.
        /// </summary>
        public static AppSettings read()
        {
            // ConfigurationManager returns null for a missing key, so any URL, culture or key
            // absent from the config file stays null here and reaches callers as null.
            AppSettings appSettings = new AppSettings()
            {
                AuthURL = ConfigurationManager.AppSettings["authUrl"],
                UploadURL = ConfigurationManager.AppSettings["uploadUrl"],
                AppUpdateURL = ConfigurationManager.AppSettings["appUpdateUrl"],
                Culture = ConfigurationManager.AppSettings["culture"],
                ApiKey = ConfigurationManager.AppSettings["apiKey"]
            };

            string enableRememberLoginString = ConfigurationManager.AppSettings["enableRememberLogin"];
            // Case and surrounding spaces are ignored, so " True " turns the option on and any
            // other text, or a missing key, turns it off.
            appSettings.EnableRememberLogin = enableRememberLoginString != null && enableRememberLoginString.ToLower().Trim() == "true";

            return appSettings;
        }
    }
}
