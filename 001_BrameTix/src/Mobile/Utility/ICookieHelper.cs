/*
 * Abstracts platform cookie storage: clearing cookies, setting one by name, path and domain, and
 * applying the cookies for a URL to a handler.
 */
namespace BrameTix.Mobile.Utility
{
    public interface ICookieHelper
    {
        void ClearAllCookies();

        void SetCookie(
            string name,
            string value,
            string path,
            string domain);

        void SetCookies(string url, System.Net.Http.HttpClientHandler client);
    }
}
