using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// Runs the host example (Example.dll, built beside the tests) as a player would start the game: the
/// server stand-in in this process on a free port, the program in a child process with GAME_DATA,
/// GAME_CLOUD and GAME_SERVER set, the script fed to its standard input. Returns what it printed.
/// </summary>
public static class HostRun
{
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(120);

    public static string Run(string script, string dataDir = null, string cloudDir = null, bool server = true, string scene = null)
    {
        string temp = Path.Combine(Path.GetTempPath(), "hostrun-" + Guid.NewGuid().ToString("N"));
        if (dataDir == null) dataDir = Path.Combine(temp, "data");
        if (cloudDir == null) cloudDir = Path.Combine(temp, "cloud");
        Directory.CreateDirectory(dataDir);
        Directory.CreateDirectory(cloudDir);

        int port = FreePort();
        IDisposable running = server ? GameServer.Start(port) : null;
        try
        {
            string dir = Path.GetDirectoryName(typeof(HostRun).Assembly.Location);
            var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = dir,
            };
            psi.ArgumentList.Add(Path.Combine(dir, "Example.dll"));
            if (scene != null) psi.ArgumentList.Add(scene);
            psi.Environment["GAME_DATA"] = dataDir;
            psi.Environment["GAME_CLOUD"] = cloudDir;
            // With the server stopped the address stays set: nothing answers there, as when the server is down.
            psi.Environment["GAME_SERVER"] = "http://127.0.0.1:" + port;

            var output = new StringBuilder();
            using (Process p = new Process { StartInfo = psi })
            {
                DataReceivedEventHandler take = (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                p.OutputDataReceived += take;
                p.ErrorDataReceived += take;
                p.Start();
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.StandardInput.Write(script.Replace("\r\n", "\n").TrimEnd('\n') + "\n");
                p.StandardInput.Close();
                if (!p.WaitForExit((int)Timeout.TotalMilliseconds))
                {
                    try { p.Kill(true); } catch (Exception) { }
                    lock (output) output.AppendLine("[HostRun] timed out after " + Timeout.TotalSeconds + " s");
                }
                p.WaitForExit();
            }
            lock (output) return output.ToString();
        }
        finally
        {
            if (running != null) running.Dispose();
            try { if (Directory.Exists(temp)) Directory.Delete(temp, true); } catch (IOException) { }
        }
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
