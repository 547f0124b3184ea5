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
    /// Fresh() gives each test a new data folder, as a fresh install.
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

        public static void Fresh()
        {
            if (DataBase.Instance.Conn != null)
                DataBase.Instance.CloseConnection();
            var dir = Path.Combine(Path.GetTempPath(), "calvazo-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("HOME", dir);
            // .NET takes SpecialFolder.Personal from here.
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", dir);
            Utility.AuthToken = null;
            Utility.EventId = 0;
            Utility.ApplicationId = Configuration.ApplicationId.ToString();
            DataBase.Instance.CreateDB();
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
