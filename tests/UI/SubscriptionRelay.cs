// Compiled at test time with the UI drivers (ConsoleDriver.cs, PanelsDriver.cs).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Sits between the console and the PTT server: every frame is passed on, except the
/// console's subscription status request, which the relay answers itself with ENABLED. Like the server,
/// it drops the console when the server's link ends and refuses its connects until the server is back.
/// </summary>
internal static class SubscriptionRelay
{
    /// <summary>Tone files the console asks the server side to play.</summary>
    public static readonly System.Collections.Concurrent.ConcurrentQueue<string> Tones = new System.Collections.Concurrent.ConcurrentQueue<string>();

    /// <summary>Console links the relay has made to the server.</summary>
    public static int Links;

    public static int Start(int serverPort)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(() =>
        {
            while (true)
            {
                TcpClient console = listener.AcceptTcpClient(), server = Connect(serverPort);
                bool consoleLeft = false;
                if (server != null)
                {
                    Links++;
                    object writeLock = new object();
                    new Thread(() => { consoleLeft = Pump(console.GetStream(), server.GetStream(), console.GetStream(), writeLock); server.Close(); }) { IsBackground = true }.Start();
                    Pump(server.GetStream(), console.GetStream(), null, writeLock);
                }
                // As the server would: the console's link ends with the server's, and the console's connects
                // are refused until the server has gone (a stopping server may accept a moment longer) and accepts again.
                console.Close();
                if (consoleLeft)
                {
                    continue;
                }
                listener.Stop();
                while ((server = Connect(serverPort)) != null)
                {
                    server.Close();
                    Thread.Sleep(300);
                }
                while ((server = Connect(serverPort)) == null)
                {
                    Thread.Sleep(300);
                }
                server.Close();
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                listener.Start();
            }
        }) { IsBackground = true }.Start();
        return port;
    }

    private static TcpClient Connect(int port)
    {
        try
        {
            return new TcpClient("127.0.0.1", port);
        }
        catch (SocketException)
        {
            return null;
        }
    }

    /// <summary>Passes frames on until `from` ends its side (true) or a stream fails (false).</summary>
    private static bool Pump(NetworkStream from, NetworkStream to, NetworkStream consoleSide, object writeLock)
    {
        byte[] header = new byte[13];
        try
        {
            while (ReadAll(from, header))
            {
                byte[] payload = new byte[header[9] << 24 | header[10] << 16 | header[11] << 8 | header[12]];
                if (!ReadAll(from, payload))
                {
                    break;
                }
                string xml = Encoding.UTF8.GetString(payload);
                if (xml.Contains("<msg-type>play_audio_tone_req</msg-type>"))
                {
                    Tones.Enqueue(xml.Split(new[] { "path=\"" }, StringSplitOptions.None).Last().Split('"')[0]);
                }
                if (consoleSide != null && xml.Contains("<msg-type>subscription_status_req</msg-type>"))
                {
                    string txn = xml.Split(new[] { "<txn-id>" }, StringSplitOptions.None)[1].Split('<')[0];
                    Write(consoleSide, writeLock, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<kn_poc_dispatcher version=\"1.0\"><header><msg-type>subscription_status_resp</msg-type><txn-id>" + txn +
                        "</txn-id></header><body><status><code>200</code><description>OK</description></status><dispatcher><subscription-status>ENABLED</subscription-status></dispatcher></body></kn_poc_dispatcher>");
                    continue;
                }
                lock (writeLock)
                {
                    to.Write(header, 0, header.Length);
                    to.Write(payload, 0, payload.Length);
                }
            }
        }
        catch (IOException)
        {
            return false;
        }
        catch (ObjectDisposedException)
        {
            return false;
        }
        return true;
    }

    private static void Write(NetworkStream stream, object writeLock, string xml)
    {
        byte[] payload = Encoding.UTF8.GetBytes(xml);
        byte[] header = new byte[13];
        header[9] = (byte)(payload.Length >> 24);
        header[10] = (byte)(payload.Length >> 16);
        header[11] = (byte)(payload.Length >> 8);
        header[12] = (byte)payload.Length;
        lock (writeLock)
        {
            stream.Write(header, 0, header.Length);
            stream.Write(payload, 0, payload.Length);
        }
    }

    private static bool ReadAll(NetworkStream stream, byte[] buffer)
    {
        for (int read = 0, n; read < buffer.Length; read += n)
        {
            if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
            {
                return false;
            }
        }
        return true;
    }
}
