/*
 * Supplies the HttpClientHandler that shared code requests through
 * IHttpClientHandlerCreationService, built on Xamarin's AndroidClientHandler.
 */
using System.Net.Http;
using BrameTix.Mobile.Repositories;
using Javax.Net.Ssl;

namespace BrameTix.Mobile.Droid.Http
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class HttpClientHandlerCreationService : IHttpClientHandlerCreationService

    {
        public HttpClientHandler GetInsecureHandler()
        {
            return new IgnoreSslClientHandler();
        }
    }

    class IgnoreSslClientHandler : Xamarin.Android.Net.AndroidClientHandler
    {
        /// <summary>
        /// Returns the base class's socket factory unchanged, so TLS setup stays
        /// AndroidClientHandler's default.
        /// </summary>
        protected override SSLSocketFactory ConfigureCustomSSLSocketFactory(HttpsURLConnection connection)
        {
            return base.ConfigureCustomSSLSocketFactory(connection);
        }

        /// <summary>
        /// Also hands back the base verifier, so hostname checking is the handler's default.
        /// </summary>
        protected override IHostnameVerifier GetSSLHostnameVerifier(HttpsURLConnection connection)
        {
            return base.GetSSLHostnameVerifier(connection);
        }
    }

    class IgnoreSSLHostnameVerifier : Java.Lang.Object, IHostnameVerifier
    {
        public bool Verify(string hostname, ISSLSession session)
        {
            // Delegates to the platform's default HttpsURLConnection hostname verifier.
            return HttpsURLConnection.DefaultHostnameVerifier.Verify(hostname, session);
        }
    }
}
