using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace CybeTra.Tests;

/// <summary>The local API server (stubs/FarmApi) started on a free loopback port for the tests that go through the app's HTTP clients.</summary>
public sealed class FarmApiServer : IDisposable
{
    private readonly Process process;

    public FarmApiServer(string dataFile = null)
    {
        // Port 0 makes the OS pick a free loopback port. The listener is stopped so the server can
        // bind to that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        BaseUrl = $"http://127.0.0.1:{port}";

        // This runs the built Debug output, so the stub must have been built first.
        var dll = Path.Combine(RepoRoot, "stubs", "FarmApi", "bin", "Debug", "net10.0", "FarmApi.dll");
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var arg in new[] { dll, "--urls", BaseUrl }.Concat(dataFile == null ? Array.Empty<string>() : new[] { "--data", dataFile }))
        {
            start.ArgumentList.Add(arg);
        }

        process = Process.Start(start)!;
        // Output lines arrive on another thread, hence the lock. Standard error is read but not
        // kept, so its pipe never fills.
        process.OutputDataReceived += (_, e) => { if (e.Data != null) lock (Log) Log.Add(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        using var http = new HttpClient();
        // Up to 100 tries, 100 ms apart (about 10 s). .Result wraps a refused connection in
        // AggregateException while the server starts.
        for (var i = 0; i < 100; i++)
        {
            try
            {
                if (http.GetAsync(BaseUrl + "/.well-known/openid-configuration").Result.IsSuccessStatusCode)
                {
                    return;
                }
            }
            catch (AggregateException)
            {
            }

            Thread.Sleep(100);
        }

        throw new InvalidOperationException("FarmApi did not start");
    }

    public string BaseUrl { get; }

    /// <summary>The server's request lines.</summary>
    public List<string> Log { get; } = new();

    public static string RepoRoot
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "CybeTra.sln")))
            {
                dir = dir.Parent;
            }

            return dir.FullName;
        }
    }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree started through dotnet.
        process.Kill(true);
        process.Dispose();
    }
}
