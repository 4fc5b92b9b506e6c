// Stand-in for the game's server: an HTTP server on 127.0.0.1 that answers GET and POST of a
// path with the file of that path under its folder, and 404 if there is none. It serves the
// app-info API, the database files and the asset bundles, and keeps the requests it got.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace StubServer
{
	public sealed class FileServer : IDisposable
	{
		public sealed class Request
		{
			public string Method, Path, Body;
		}

		readonly HttpListener _listener = new HttpListener();
		readonly string _folder;
		readonly List<Request> _requests = new List<Request>();

		public FileServer(string folder, int port)
		{
			_folder = System.IO.Path.GetFullPath(folder);
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			_listener.Start();
			Task.Run(Serve);
		}

		/// <summary>The requests answered so far, oldest first.</summary>
		public Request[] Requests { get { lock (_requests) return _requests.ToArray(); } }

		async Task Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await _listener.GetContextAsync(); }
				catch (Exception) { return; }
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			string body;
			using (StreamReader reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
			lock (_requests) _requests.Add(new Request { Method = context.Request.HttpMethod, Path = path, Body = body });
			string file = System.IO.Path.GetFullPath(System.IO.Path.Combine(_folder, path.TrimStart('/')));
			bool found = file.StartsWith(_folder + System.IO.Path.DirectorySeparatorChar) && File.Exists(file)
				&& (context.Request.HttpMethod == "GET" || context.Request.HttpMethod == "POST");
			Console.WriteLine("[server] " + context.Request.HttpMethod + " " + path + (body.Length > 0 ? " " + body : "") + " -> " + (found ? 200 : 404));
			context.Response.StatusCode = found ? 200 : 404;
			byte[] bytes = found ? File.ReadAllBytes(file) : new byte[0];
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		public void Dispose() { _listener.Close(); }
	}
}
