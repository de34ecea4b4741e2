using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Win32;

/// <summary>
/// What every test shares: the test assembly made the entry assembly (cGlobalSettings names its
/// logs after it), logs and app data under a temporary folder, and the registry under a test key.
/// </summary>
public static class TestEnvironment
{
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "notifier-tests-" + Guid.NewGuid().ToString("N"));
    public static readonly string OutputDir = Path.GetDirectoryName(typeof(TestEnvironment).Assembly.Location);
    public const string RegistryKeyNoHive = @"Software\OfferNotifierTests\notifier";

    /// <summary>
    /// The entry point that ExecuteAssembly runs, so that this assembly becomes the entry one.
    /// </summary>
    public static void Main()
    {
    }

    static TestEnvironment()
    {
        if (Assembly.GetEntryAssembly() == null)
        {
            AppDomain.CurrentDomain.ExecuteAssembly(typeof(TestEnvironment).Assembly.Location);
        }
        Directory.CreateDirectory(Root);
        cGlobalSettings.LogPath = Root;
        cGlobalSettings.InitLogger();
    }

    /// <summary>
    /// Fresh app data, registry key and strings for one test.
    /// </summary>
    public static string Reset()
    {
        string sFolder = NewFolder();
        cGlobalSettings.UserAppDataPath = sFolder;
        cGlobalSettings.DownloadFolder = Path.Combine(sFolder, "Download");
        cGlobalSettings.UserRegistryDataPath = @"HKEY_CURRENT_USER\" + RegistryKeyNoHive;
        Registry.CurrentUser.DeleteSubKeyTree(RegistryKeyNoHive, false);
        cGlobalSettings.dResStrings = new Dictionary<string, string>();
        cGlobalSettings.JsonLink = "";
        cGlobalSettings.DefaultJsonFile = "";
        notifier.GlobalObjects.notifier = null;
        notifier.GlobalObjects.bCheckSchedules = false;
        notifier.GlobalObjects.bCheckNewEventTrigger = false;
        notifier.GlobalObjects.bCreateSchedule = false;
        notifier.GlobalObjects.OfferFoundToShow = false;
        return sFolder;
    }

    public static string NewFolder()
    {
        string sFolder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(sFolder);
        return sFolder;
    }

    public static int FreePort()
    {
        TcpListener oListener = new TcpListener(IPAddress.Loopback, 0);
        oListener.Start();
        int iPort = ((IPEndPoint)oListener.LocalEndpoint).Port;
        oListener.Stop();
        return iPort;
    }
}

/// <summary>
/// A static file server on 127.0.0.1 that records the requests it gets ("GET /path?query").
/// </summary>
public sealed class LoopbackServer : IDisposable
{
    private readonly HttpListener m_Listener = new HttpListener();
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    public readonly List<string> Requests = new List<string>();
    public readonly string Url;

    public LoopbackServer()
    {
        Url = string.Format("http://127.0.0.1:{0}/", TestEnvironment.FreePort());
        m_Listener.Prefixes.Add(Url);
        m_Listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Add(string name, string content)
    {
        Files[name] = Encoding.UTF8.GetBytes(content);
    }

    public bool WasAsked(string method, string name)
    {
        lock (Requests)
        {
            return Requests.Any(x => x.StartsWith(method + " /" + name));
        }
    }

    private void Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext oContext;
            try
            {
                oContext = m_Listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            lock (Requests)
            {
                Requests.Add(oContext.Request.HttpMethod + " " + oContext.Request.Url.PathAndQuery);
            }
            byte[] body;
            if (Files.TryGetValue(oContext.Request.Url.AbsolutePath.TrimStart('/'), out body))
            {
                oContext.Response.ContentLength64 = body.Length;
                if (oContext.Request.HttpMethod != "HEAD")
                {
                    oContext.Response.OutputStream.Write(body, 0, body.Length);
                }
            }
            else
            {
                oContext.Response.StatusCode = 404;
            }
            oContext.Response.Close();
        }
    }

    public void Dispose()
    {
        m_Listener.Close();
    }
}
