// Stand-in for UnityEngine.WWW (Unity engine web request, not rebuilt): fetches with HttpClient on a background
// task; the URL's scheme and host are replaced by a base address on this machine, keeping path and query.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		// The server on this machine that requests go to when WWW_BASE_URL is not set.
		internal const string LocalBaseUrl = "http://127.0.0.1:8085";

		// Where every request goes instead of the host the game names.
		internal static string BaseUrl = DefaultBaseUrl();

		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string url;
		volatile bool done;
		string body = "";

		public WWW(string url)
		{
			this.url = Redirect(url ?? "");
			Task.Run(Fetch);
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : 0f; }
		}

		// The answer's body; "" until done, and when the fetch failed.
		public string text
		{
			get { return done ? body : ""; }
		}

		// The default base: the WWW_BASE_URL environment variable, else a server on this machine.
		internal static string DefaultBaseUrl()
		{
			var value = Environment.GetEnvironmentVariable("WWW_BASE_URL");
			return string.IsNullOrEmpty(value) ? LocalBaseUrl : value;
		}

		// "nist.time.gov/actualtime.cgi?x=1" or "http://nist.time.gov/..." become BaseUrl + "/actualtime.cgi?x=1".
		internal static string Redirect(string url)
		{
			var rest = url;
			var scheme = rest.IndexOf("://", StringComparison.Ordinal);
			if (scheme >= 0)
			{
				rest = rest.Substring(scheme + 3);
			}
			var hostEnd = rest.IndexOfAny(new[] { '/', '?', '#' });
			rest = hostEnd >= 0 ? rest.Substring(hostEnd) : "";
			var hash = rest.IndexOf('#');
			if (hash >= 0)
			{
				rest = rest.Substring(0, hash);
			}
			if (!rest.StartsWith("/", StringComparison.Ordinal))
			{
				rest = "/" + rest;
			}
			return BaseUrl.TrimEnd('/') + rest;
		}

		async Task Fetch()
		{
			try
			{
				using (var response = await client.GetAsync(url).ConfigureAwait(false))
				{
					if (response.IsSuccessStatusCode)
					{
						body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					}
				}
			}
			catch (Exception)
			{
				// A failed fetch leaves the text empty.
			}
			done = true;
		}
	}
}
