// Stand-in for the Android SDK's Android.Webkit: a WebView that really fetches pages over HTTP with the
// phone's cookie store (CookieManager), following redirects itself so each hop's cookies are kept and
// asking its WebViewClient before a redirect or a link the user taps (TapLink); loads made with LoadUrl
// are not asked, as on Android. It keeps the Url and HTML it shows and reports progress to its
// WebChromeClient. Also MimeTypeMap (file extension to MIME type).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android.Content;

namespace Android.Graphics
{
	public class Bitmap
	{
	}
}

namespace Android.Webkit
{
	public class WebView
	{
		private static readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });
		private WebViewClient client = new WebViewClient();
		private WebChromeClient chromeClient;
		private int loadId;

		public WebView(Context context)
		{
			Device.WebViews.Add(this);
		}

		public WebSettings Settings { get; } = new WebSettings();

		/// <summary>
		/// The URL of the page shown, once its load has committed.
		/// </summary>
		public string Url { get; private set; }

		/// <summary>
		/// The HTML of the page shown (the phone's screen).
		/// </summary>
		public string Html { get; private set; }

		public void SetWebViewClient(WebViewClient client) => this.client = client;

		public void SetWebChromeClient(WebChromeClient client) => chromeClient = client;

		public void LoadUrl(string url)
		{
			if (!Phone.IsMainThread)
			{
				throw new InvalidOperationException("A WebView method was called on a thread other than the main thread.");
			}

			Load(url);
		}

		/// <summary>
		/// The user taps a link with this href in the page shown: it is resolved against Url, the
		/// WebViewClient is asked, and the page loads unless the client overrides it.
		/// </summary>
		public void TapLink(string href) => Phone.Post(() =>
		{
			var url = Regex.IsMatch(href, "^[a-zA-Z][a-zA-Z0-9+.-]*:") || Url == null ? href : new Uri(new Uri(Url), href).AbsoluteUri;
			if (!client.ShouldOverrideUrlLoading(this, new WebResourceRequest(url)))
			{
				Load(url);
			}
		});

		private async void Load(string url)
		{
			var id = ++loadId;
			chromeClient?.OnProgressChanged(this, 10);
			string html = "";
			try
			{
				for (var hop = 0; ; hop++)
				{
					if (url == "about:blank")
					{
						break;
					}

					if (!Regex.IsMatch(url, "^https?://", RegexOptions.IgnoreCase))
					{
						throw new HttpRequestException("net::ERR_UNKNOWN_URL_SCHEME");
					}

					var request = new HttpRequestMessage(HttpMethod.Get, url);
					var cookies = CookieManager.Instance.GetCookie(url);
					if (cookies != null)
					{
						request.Headers.Add("Cookie", cookies);
					}

					using (var response = await http.SendAsync(request))
					{
						if (id != loadId)
						{
							return;
						}

						if (response.Headers.TryGetValues("Set-Cookie", out var setCookies))
						{
							foreach (var setCookie in setCookies)
							{
								CookieManager.Instance.SetCookie(url, setCookie);
							}
						}

						var location = response.Headers.Location;
						if ((int)response.StatusCode / 100 == 3 && location != null && hop < 20)
						{
							url = location.IsAbsoluteUri ? location.AbsoluteUri : new Uri(new Uri(url), location).AbsoluteUri;
							if (client.ShouldOverrideUrlLoading(this, new WebResourceRequest(url)))
							{
								chromeClient?.OnProgressChanged(this, 100);
								return;
							}

							continue;
						}

						html = await response.Content.ReadAsStringAsync();
						if (id != loadId)
						{
							return;
						}

						break;
					}
				}
			}
			catch (HttpRequestException e)
			{
				if (id != loadId)
				{
					return;
				}

				Util.Log.Error("chromium", "Failed to load " + url + ": " + e.Message);
			}

			Url = url;
			Html = html;
			client.OnPageStarted(this, url, null);
			chromeClient?.OnProgressChanged(this, 100);
			client.OnPageFinished(this, url);
		}
	}

	public class WebSettings
	{
		public bool JavaScriptEnabled { get; set; }
	}

	public interface IWebResourceRequest
	{
		Net.Uri Url { get; }
	}

	internal class WebResourceRequest : IWebResourceRequest
	{
		public WebResourceRequest(string url)
		{
			Url = Net.Uri.Parse(url);
		}

		public Net.Uri Url { get; }
	}

	public class WebViewClient
	{
		/// <summary>
		/// True cancels the navigation; by default asks the older string overload.
		/// </summary>
		public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) =>
			ShouldOverrideUrlLoading(view, request.Url.ToString());

		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

		public virtual void OnPageStarted(WebView view, string url, Graphics.Bitmap favicon)
		{
		}

		public virtual void OnPageFinished(WebView view, string url)
		{
		}
	}

	public class WebChromeClient
	{
		public virtual void OnProgressChanged(WebView view, int newProgress)
		{
		}
	}

	/// <summary>
	/// The phone's cookie store, shared by every web view.
	/// </summary>
	public class CookieManager
	{
		private CookieContainer cookies = new CookieContainer();

		public static CookieManager Instance { get; } = new CookieManager();

		/// <summary>
		/// Stores a cookie as a Set-Cookie header value for the URL; an invalid one is ignored.
		/// </summary>
		public void SetCookie(string url, string value)
		{
			try
			{
				cookies.SetCookies(new Uri(url), value);
			}
			catch (CookieException)
			{
			}
		}

		/// <summary>
		/// The cookies sent to the URL as "a=1; b=2", or null when there are none.
		/// </summary>
		public string GetCookie(string url)
		{
			var header = cookies.GetCookieHeader(new Uri(url));
			return header.Length == 0 ? null : header;
		}

		public void RemoveAllCookie() => Clear();

		internal void Clear() => cookies = new CookieContainer();
	}

	public class MimeTypeMap
	{
		private static readonly Dictionary<string, string> types = new Dictionary<string, string>
		{
			["pdf"] = "application/pdf", ["txt"] = "text/plain", ["htm"] = "text/html", ["html"] = "text/html",
			["csv"] = "text/csv", ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png",
			["gif"] = "image/gif", ["doc"] = "application/msword", ["xls"] = "application/vnd.ms-excel",
			["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
			["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
			["zip"] = "application/zip", ["ics"] = "text/calendar",
		};

		public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

		/// <summary>
		/// The MIME type for a lower-case extension, or null when unknown.
		/// </summary>
		public string GetMimeTypeFromExtension(string extension) =>
			extension != null && types.TryGetValue(extension, out var type) ? type : null;
	}
}
