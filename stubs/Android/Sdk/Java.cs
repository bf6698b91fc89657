// Stand-in for the Java side that the Android head names: Java.Lang.Object, Java.IO.File, the
// javax.net.ssl hostname-verifier types, and Xamarin.Android.Net.AndroidClientHandler, which on this
// phone is .NET's own HttpClientHandler; its TLS hooks return null, meaning the platform defaults.
using System;
using System.Net.Http;

namespace Java.Lang
{
	public class Object
	{
	}
}

namespace Java.IO
{
	public class File
	{
		public File(string path)
		{
			Path = path;
		}

		internal string Path { get; }
	}
}

namespace Javax.Net.Ssl
{
	public interface ISSLSession
	{
		string PeerHost { get; }
	}

	public interface IHostnameVerifier
	{
		bool Verify(string hostname, ISSLSession session);
	}

	public abstract class SSLSocketFactory : Java.Lang.Object
	{
	}

	public abstract class HttpsURLConnection : Java.Lang.Object
	{
		/// <summary>
		/// Accepts a host name that is the host the session is connected to.
		/// </summary>
		public static IHostnameVerifier DefaultHostnameVerifier { get; } = new DefaultVerifier();

		private class DefaultVerifier : Java.Lang.Object, IHostnameVerifier
		{
			public bool Verify(string hostname, ISSLSession session) =>
				session != null && string.Equals(hostname, session.PeerHost, StringComparison.OrdinalIgnoreCase);
		}
	}
}

namespace Xamarin.Android.Net
{
	public class AndroidClientHandler : HttpClientHandler
	{
		protected virtual Javax.Net.Ssl.SSLSocketFactory ConfigureCustomSSLSocketFactory(Javax.Net.Ssl.HttpsURLConnection connection) => null;

		protected virtual Javax.Net.Ssl.IHostnameVerifier GetSSLHostnameVerifier(Javax.Net.Ssl.HttpsURLConnection connection) => null;
	}
}
