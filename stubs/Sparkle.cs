// Stand-in for the AppLimit.NetSparkle update library, which no package registry serves: only the
// members that TorraNia calls. The loop fetches the appcast (RSS whose items carry an enclosure
// with sparkle:version and url), and when its newest version is newer than the calling program's
// and silent mode is off, tells the user.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

namespace AppLimit.NetSparkle
{
    public class Sparkle
    {
        private static readonly XNamespace SparkleNs = "http://www.andymatuschak.org/xml-namespaces/sparkle";

        private readonly string appcastUrl;
        private readonly Version currentVersion;
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);

        public bool ShowDiagnosticWindow { get; set; }
        public bool EnableSilentMode { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Sparkle(string appcastUrl)
        {
            this.appcastUrl = appcastUrl;
            this.currentVersion = Assembly.GetCallingAssembly().GetName().Version;
        }

        public void StartLoop(bool doInitialCheck, bool forceInitialCheck, TimeSpan checkFrequency)
        {
            stopEvent.Reset();
            Thread loop = new Thread(() =>
            {
                if (doInitialCheck)
                    CheckForUpdate();
                while (!stopEvent.WaitOne(checkFrequency))
                    CheckForUpdate();
            });
            loop.IsBackground = true;
            loop.Start();
        }

        public void StopLoop()
        {
            stopEvent.Set();
        }

        private void CheckForUpdate()
        {
            try
            {
                var newest = XDocument.Load(appcastUrl).Descendants("enclosure")
                    .Select(e => new { Version = new Version((string)e.Attribute(SparkleNs + "version")), Url = (string)e.Attribute("url") })
                    .OrderByDescending(item => item.Version).FirstOrDefault();
                if (newest != null && newest.Version > currentVersion && !EnableSilentMode)
                {
                    MessageBox.Show(String.Format("Version {0} is available (this is {1}). Download it from {2}",
                        newest.Version, currentVersion, newest.Url), "Update available");
                }
            }
            catch (Exception exc)
            {
                // An unreachable or broken appcast is tried again at the next check.
                Console.Error.WriteLine("Update check failed: " + exc.Message);
            }
        }
    }
}
