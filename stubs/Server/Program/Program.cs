// Starts the server stand-in on 127.0.0.1 (default: stubs/Server/www on port 8780, the settings
// asset's URLs) and serves until the end of input.
using System;
using System.IO;

public static class Program
{
	public static void Main(string[] args)
	{
		string folder = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "../../../../www");
		int port = args.Length > 1 ? int.Parse(args[1]) : 8780;
		using (new StubServer.FileServer(folder, port))
		{
			Console.WriteLine("[server] serving " + Path.GetFullPath(folder) + " on http://127.0.0.1:" + port + "/");
			while (Console.ReadLine() != null) { }
		}
	}
}
