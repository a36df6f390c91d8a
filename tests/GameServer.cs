/*
 * Serves files from the stubs/server folder over HTTP on a loopback port and publishes the address
 * in the GAME_SERVER environment variable. The constructor climbs from the test binaries' folder
 * to find that folder, picks a free port, then starts the listener and a background thread that
 * answers each request with the matching file or a 404. Dispose closes the listener and clears the
 * variable. When GAME_SERVER is already set, nothing is started and Dispose does nothing.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// Serves the game-server stand-in (stubs/server) on a free port of this machine while the menu's
// tests run, unless GAME_SERVER already points at one.
public sealed class GameServer : IDisposable
{
    private readonly HttpListener m_listener;

    public GameServer()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
        {
            return;
        }
        var root = AppContext.BaseDirectory;
        // Climbs one folder per pass; trimming the trailing separator first makes GetDirectoryName
        // return the parent rather than the same folder.
        while (!Directory.Exists(Path.Combine(root, "stubs", "server")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }
        root = Path.Combine(root, "stubs", "server");

        // Binding port 0 lets the operating system choose a free port; the probe is stopped so the
        // HttpListener can take that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        m_listener = new HttpListener();
        m_listener.Prefixes.Add(url);
        m_listener.Start();
        // A background thread does not keep the test process alive after the tests end.
        new Thread(() => Serve(root)) { IsBackground = true }.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER", url);
    }

    private void Serve(string root)
    {
        while (m_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = m_listener.GetContext();
            }
            catch (HttpListenerException)
            {
                // GetContext throws once the listener is closed, which ends this thread.
                return;
            }
            // The URL path maps onto a file under root, e.g. a request for /a/b.txt reads
            // root/a/b.txt.
            var file = Path.Combine(root, context.Request.Url.AbsolutePath.TrimStart('/'));
            if (File.Exists(file))
            {
                var body = File.ReadAllBytes(file);
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            // Closing sends the response: the file bytes, or an empty body with status 404.
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        // The listener is null when GAME_SERVER was set before construction, so an outside
        // server's variable is left in place.
        if (m_listener != null)
        {
            m_listener.Close();
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
        }
    }
}
