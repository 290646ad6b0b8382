using System.Net;
using TorraNia.Auth;
using TorraNia.Settings;
using Xunit;

namespace TorraNia.Tests
{
    public class SignInTests
    {
        [Fact]
        public void RememberedCredentialsAreKeptEncrypted()
        {
            SettingsLoader stored = SettingsLoader.Load();
            stored.Username = "user@nortetia.example";
            stored.Password = "secret";
            stored.Store();

            Assert.NotEqual("secret", Properties.Settings.Default.password);
            SettingsLoader loaded = SettingsLoader.Load();
            Assert.Equal("user@nortetia.example", loaded.Username);
            Assert.Equal("secret", loaded.Password);
        }
    }
}
