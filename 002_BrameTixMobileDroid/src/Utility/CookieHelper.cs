/*
 * Bridges the Android WebView cookie store with shared code: it clears the store, writes single
 * cookies into it, and copies its cookies for a URL into an HttpClientHandler.
 */
using System;
using System.Net;
using System.Net.Http;
using Android.Webkit;
using BrameTix.Mobile.Utility;

[assembly: Xamarin.Forms.Dependency(typeof(BrameTix.Mobile.Droid.Utility.CookieHelper))]

namespace BrameTix.Mobile.Droid.Utility
{
    public class CookieHelper : ICookieHelper
    {
        public void ClearAllCookies()
        {
            CookieManager.Instance.RemoveAllCookie();
        }

        public void SetCookie(string name, string value, string path, string domain)
        {
            var baseUrl = "https://" + domain + path;

            CookieManager.Instance.SetCookie(baseUrl, name + "=" + value);
        }

        public void SetCookies(string url, HttpClientHandler client)
        {
            var cookieString = CookieManager.Instance.GetCookie(url);
            if (string.IsNullOrEmpty(cookieString))
                return;
            var cookieVars = cookieString.Split(';');
            var domain = new Uri(url).Host;
            foreach (var cookieVar in cookieVars)
            {
                // Splitting at the first '=' only keeps values that contain '=': "a=1; b=x=y"
                // gives a=1 and b=x=y, and a name without '=' gets an empty value.
                var cookieParts = cookieVar.Split(new[] { '=' }, 2);
                client.CookieContainer.Add(new Cookie
                {
                    Name = cookieParts[0].Trim(),
                    Value = cookieParts.Length > 1 ? cookieParts[1].Trim() : string.Empty,
                    Domain = domain
                });
            }
        }
    }
}
