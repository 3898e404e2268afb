// Stands in for the game's server (the URLs of src/P31Server.cs, ServerURLs): a plain HTTP server
// on 127.0.0.1, on a free port, that the start and the tests run. It answers every request with
// the plainest success the game's parsers accept, {"status":"success"}, except:
//   getservertime  -> the time as text ("yyyy-MM-dd HH:mm:ss"), which the game reads with DateTime.Parse;
//   bundles/...    -> 404, as there are no asset bundles to give.
// The answers carry no checksum: the `License` key for checksums is not shipped, so the game's
// checked paths stop there. The last requests' paths and queries are kept in requests.
//
// The setting GAME_SERVER (a URL on this machine) replaces ServerSettings.DOMAIN and the URLs of
// ServerURLs built from it. Call UseSetting() (or Start()) first thing, before any code reads
// ServerURLs. Nothing is ever sent to the address written in src/P31Server.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

public static class GameServerStandIn
{
	public const string Setting = "GAME_SERVER";
	public const int MaxKeptRequests = 1000;

	static HttpListener listener;
	static string baseUrl;
	static readonly object gate = new object();
	static readonly List<string> _requests = new List<string>();

	/// <summary>The path and query of the last requests received (up to MaxKeptRequests), oldest first.</summary>
	public static string[] requests
	{
		get { lock (gate) return _requests.ToArray(); }
	}

	/// <summary>Starts the server (once; later calls give the same URL), points GAME_SERVER and
	/// ServerSettings.DOMAIN at it, and returns its base URL, e.g. "http://127.0.0.1:40123/".</summary>
	public static string Start()
	{
		lock (gate)
		{
			if (listener == null)
			{
				for (int attempt = 0; ; attempt++)
				{
					string url = "http://127.0.0.1:" + FreePort() + "/";
					var l = new HttpListener();
					l.Prefixes.Add(url);
					try
					{
						l.Start();
					}
					catch (HttpListenerException)
					{
						l.Close();
						if (attempt < 10) continue;
						throw;
					}
					listener = l;
					baseUrl = url;
					break;
				}
				var thread = new Thread(Serve) { IsBackground = true, Name = "GameServerStandIn" };
				thread.Start(listener);
			}
		}
		Environment.SetEnvironmentVariable(Setting, baseUrl);
		Use(baseUrl);
		return baseUrl;
	}

	/// <summary>Applies the setting GAME_SERVER to ServerSettings.DOMAIN; with no setting, starts the
	/// stand-in and uses it. Returns the URL in use.</summary>
	public static string UseSetting()
	{
		string url = Environment.GetEnvironmentVariable(Setting);
		if (string.IsNullOrEmpty(url))
			return Start();
		Use(url);
		return url;
	}

	/// <summary>Points ServerSettings.DOMAIN at url, which must be on this machine.</summary>
	public static void Use(string url)
	{
		Uri uri;
		if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsLoopback)
			throw new ArgumentException(Setting + " must be a URL on this machine (127.0.0.1 or localhost): " + url);
		if (!url.EndsWith("/"))
			url += "/";
		ServerSettings.DOMAIN = url;
		PointServerURLs(url);
		lock (gate) _requests.Clear();      // a new use (a new test) starts a new record
	}

	// Kept apart (and not inlined) so that ServerURLs is first touched here, after DOMAIN is set. Its
	// URLs are built from DOMAIN once: a later change of the setting (a test's closed port) points
	// them at the new URL too.
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void PointServerURLs(string url)
	{
		string old = ServerURLs.pingURL.Substring(0, ServerURLs.pingURL.Length - "ping?".Length);
		foreach (var field in typeof(ServerURLs).GetFields())
			field.SetValue(null, url + ((string)field.GetValue(null)).Substring(old.Length));
	}

	static int FreePort()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	static void Serve(object state)
	{
		var l = (HttpListener)state;
		while (l.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = l.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Answer(context);
			}
			catch (Exception)
			{
				// a client that went away; go on
			}
		}
	}

	static void Answer(HttpListenerContext context)
	{
		string pathAndQuery = context.Request.Url.PathAndQuery;
		lock (gate)
		{
			_requests.Add(pathAndQuery);
			if (_requests.Count > MaxKeptRequests)
				_requests.RemoveRange(0, _requests.Count - MaxKeptRequests);
		}
		string endpoint = context.Request.Url.AbsolutePath.TrimStart('/');

		int status = 200;
		string contentType = "application/json";
		string body;
		if (endpoint == "getservertime")
		{
			contentType = "text/plain";
			body = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
		else if (endpoint.StartsWith("bundles/", StringComparison.Ordinal))
		{
			status = 404;
			contentType = "text/plain";
			body = "no such bundle";
		}
		else
		{
			var answer = new System.Collections.Hashtable();
			answer["status"] = "success";
			body = MiniJSON.jsonEncode(answer);
		}

		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = contentType + "; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.OutputStream.Close();
	}
}
