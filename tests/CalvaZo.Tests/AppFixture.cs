using System;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

namespace CalvaZo.Tests
{
    /// <summary>
    /// Starts the server stand-in in-process on a free loopback port and points the app at it;
    /// Phone() gives each test a new data folder, as a fresh install.
    /// </summary>
    public class AppFixture
    {
        public static string BaseUrl;

        public AppFixture()
        {
            if (BaseUrl != null)
                return;
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            BaseUrl = string.Format("http://127.0.0.1:{0}/", port);
            Environment.SetEnvironmentVariable("CALVAZO_API_URL", BaseUrl + "v1/");
            Environment.SetEnvironmentVariable("CALVAZO_TWITTER_URL", BaseUrl + "twitter/");
            Environment.SetEnvironmentVariable("CALVAZO_FACEBOOK_URL", BaseUrl + "graph/");
            Environment.SetEnvironmentVariable("CALVAZO_RSS_URL", BaseUrl + "rss/");
            Environment.SetEnvironmentVariable("CALVAZO_GEOCODE_URL", BaseUrl + "google/");
            var entry = Assembly.Load("CalvaZo.Server").EntryPoint;
            new Thread(() => entry.Invoke(null, new object[] { new[] { "--urls", BaseUrl.TrimEnd('/') } })) { IsBackground = true }.Start();
            using (var client = new HttpClient())
            {
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        client.GetAsync(BaseUrl).Wait();
                        break;
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(100);
                    }
                }
            }
        }

        /// <summary>
        /// A fresh install on a new phone, started from the launcher when asked; given the data
        /// folder of the last phone, the app started again on it with its memory gone.
        /// </summary>
        public static Device Phone(bool launch = true, string dataDir = null)
        {
            var device = new Device(NewDataDir(dataDir));
            if (launch)
                device.Launch();
            return device;
        }

        /// <summary>
        /// Logs in through the app's own sign-up screen, in its login mode.
        /// </summary>
        public static void SignIn(Device phone, string email, string password)
        {
            phone.Start("SignUpActivity");
            if (phone.Find("edtConfirmPassword") != null)
                phone.Tap("txtSwitchMode");
            phone.Type("edtEmail", email);
            phone.Type("edtPassword", password);
            phone.Tap("btnSubmit");
        }

        static string NewDataDir(string dir = null)
        {
            if (DataBase.Instance.Conn != null)
                DataBase.Instance.CloseConnection();
            Utility.AuthToken = null;
            Utility.DeviceToken = null;
            Utility.EventId = 0;
            Utility.App = null;
            Utility.CurrentUser = null;
            CalvaZo.Android.Utils.SliderOpened = false;
            Utility.ApplicationId = Configuration.ApplicationId.ToString();
            CalvaZo.Android.SharedPreferences.Instance = null;
            typeof(APIClient).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            if (dir != null)
                return dir;
            dir = Path.Combine(Path.GetTempPath(), "calvazo-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
