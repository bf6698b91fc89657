/*
 * Says where WebView content comes from. The default of 0 is StringData.
 */
namespace BrameTix.Mobile.Controls.Enumerations
{
    public enum WebViewContentType
    {
        StringData = 0,
        LocalFile = 1,
        Internet = 2
    }
}
