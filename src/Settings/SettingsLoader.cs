/*
 * Combines the config-file settings with a username and password kept encrypted in
 * Properties.Settings, decrypting them on Load and encrypting them again on Store with the same
 * key.
 */
using log4net;
using TorraNia.Utils;
using System;

namespace TorraNia.Settings
{
    class SettingsLoader
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(SettingsLoader));

        private const string ENC_KEY = "ENCRYPTION_KEY_PLACEHOLDER";

        private AppSettings appSettings;
        public string Username { get; set; }
        public string Password { get; set; }
        public AppSettings ApplicationSettings { get { return this.appSettings; } }

        public static SettingsLoader Load()
        {
            try
            {
                return new SettingsLoader()
                {
                    appSettings = AppSettings.read(),
                    Username = StringEncryptor.Decrypt(Properties.Settings.Default.username, ENC_KEY),
                    Password = StringEncryptor.Decrypt(Properties.Settings.Default.password, ENC_KEY)
                };
            }
            catch (Exception e)
            {
                log.Error("Settings loading failed.", e);
                // Failures are logged and then passed on, so callers still see the exception.
                throw e;
            }
        }

        public void Store()
        {
            // A null field leaves the stored value as it was rather than clearing it; Save then
            // writes all of the settings.
            if (Username != null)
            {
                Properties.Settings.Default.username = StringEncryptor.Encrypt(Username, ENC_KEY);
            }
            if (Password != null)
            {
                Properties.Settings.Default.password = StringEncryptor.Encrypt(Password, ENC_KEY);
            }
            Properties.Settings.Default.Save();
        }
    }
}
