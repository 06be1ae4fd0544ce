// Stand-in for the NIST time server (nist.time.gov/actualtime.cgi, online service, not rebuilt): listens on the address
// WWW sends requests to by default and answers actualtime.cgi with this machine's clock, in ticks.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

internal static class TimeServer
{
	static HttpListener listener;

	// Listens once a process; when another run already holds the address, that run answers instead.
	internal static void Start()
	{
		if (listener != null)
		{
			return;
		}
		var starting = new HttpListener();
		starting.Prefixes.Add(UnityEngine.WWW.LocalBaseUrl + "/");
		try
		{
			starting.Start();
		}
		catch (HttpListenerException)
		{
			return;
		}
		listener = starting;
		Task.Run(Serve);
	}

	static async Task Serve()
	{
		while (true)
		{
			var context = await listener.GetContextAsync();
			var found = context.Request.Url.AbsolutePath == "/actualtime.cgi";
			var body = Encoding.UTF8.GetBytes(found ? "<timestamp time=\"" + DateTime.Now.Ticks + "\"/>" : "");
			context.Response.StatusCode = found ? 200 : 404;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}
}
