// Stand-in of the game's download server: serves a folder over HTTP on loopback, reached as the game's host through the HTTP proxy setting.
// Usage: FileServer.exe FOLDER [PORT]   (then run the game with http_proxy=http://127.0.0.1:PORT)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FileServer
{
	// Answers GET for any host: the request's path, taken under the folder, is sent back (404 if there is no such file).
	// Requests come as a proxy gets them ("GET http://host/path HTTP/1.1") or plain ("GET /path HTTP/1.1").
	public sealed class Server : IDisposable
	{
		readonly string root;
		readonly TcpListener listener;
		readonly Thread thread;

		public Server(string folder, int port = 0)
		{
			root = Path.GetFullPath(folder);
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
		}

		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		// the address to give as the HTTP proxy
		public string Url => "http://127.0.0.1:" + Port + "/";

		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: FileServer.exe FOLDER [PORT]");
				return 1;
			}
			using (var s = new Server(args[0], args.Length > 1 ? int.Parse(args[1]) : 0))
			{
				Console.WriteLine("serving " + s.root + " at " + s.Url);
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}

		void Serve()
		{
			try
			{
				while (true)
				{
					var client = listener.AcceptTcpClient();
					ThreadPool.QueueUserWorkItem(_ => Answer(client));
				}
			}
			catch (SocketException) { }         // stopped
			catch (ObjectDisposedException) { }
		}

		void Answer(TcpClient client)
		{
			using (client)
			using (var stream = client.GetStream())
			{
				try
				{
					var reader = new StreamReader(stream, Encoding.ASCII, false, 1024, true);
					string[] request = (reader.ReadLine() ?? "").Split(' ');
					while (!string.IsNullOrEmpty(reader.ReadLine())) { }   // headers
					string file = request.Length == 3 && request[0] == "GET" ? Local(request[1]) : null;
					if (file != null && File.Exists(file)) Reply(stream, "200 OK", File.ReadAllBytes(file));
					else Reply(stream, "404 Not Found", new byte[0]);
				}
				catch (IOException) { }
			}
		}

		// the request target's path under the folder; null if it leaves the folder
		string Local(string target)
		{
			string path = target.StartsWith("/") ? target : new Uri(target).AbsolutePath;
			int q = path.IndexOf('?');
			if (q >= 0) path = path.Substring(0, q);
			string full = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
			return full.StartsWith(root + Path.DirectorySeparatorChar) ? full : null;
		}

		static void Reply(Stream stream, string status, byte[] body)
		{
			var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nContent-Length: "
				+ body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}

		public void Dispose() => listener.Stop();
	}
}
