// Stand-in for the game's config server: serves the files of a folder over HTTP on 127.0.0.1, on a
// free port, as the server that HomeManager.domainName names.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public sealed class ConfigServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string folder;

	public ConfigServer(string folder)
	{
		this.folder = folder;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public int Port { get; private set; }

	/// <summary>Host and port, as the game's domainName takes them.</summary>
	public string Address { get { return "127.0.0.1:" + Port; } }

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			string file = Path.Combine(folder, Path.GetFileName(context.Request.Url.AbsolutePath));
			if (File.Exists(file))
			{
				byte[] body = File.ReadAllBytes(file);
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
			}
			else
			{
				context.Response.StatusCode = 404;
			}
			context.Response.Close();
		}
	}

	public void Dispose()
	{
		listener.Close();
	}
}
