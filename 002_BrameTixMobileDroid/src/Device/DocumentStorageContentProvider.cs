/*
 * Serves the app's file provider: OpenFile reads the content URI back out of its own "path" query
 * parameter, as NativeService.OpenDocument builds it, and lets FileProvider open that file.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;

namespace BrameTix.Mobile.Droid.Device
{
    [ContentProvider(new[] { "${applicationId}.fileprovider" }, Exported = false, GrantUriPermissions = true)]
    [MetaData("android.support.FILE_PROVIDER_PATHS", Resource = "@xml/file_paths")]
    public class DocumentStorageContentProvider : FileProvider
    {
        public override ParcelFileDescriptor OpenFile(Android.Net.Uri uri, string mode)
        {
            var fileName = uri.GetQueryParameter("path");
            return base.OpenFile(
                Android.Net.Uri.Parse(fileName), mode);
        }
    }
}
