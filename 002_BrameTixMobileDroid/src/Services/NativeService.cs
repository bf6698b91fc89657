/*
 * Implements INativeService for Android and registers it with the Xamarin.Forms DependencyService
 * through the assembly attribute. OpenDocument hands a file to an outside viewer through the app's
 * file provider. The permission methods wrap Xamarin.Essentials and ZXing calls, and LaunchShare
 * opens the system share sheet. Every async method reports an exception to AsyncErrorHandler and
 * then rethrows it, so callers still see the failure.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Webkit;
using AndroidX.Core.Content;
using BrameTix.Mobile.Interfaces;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Android;
using Uri = Android.Net.Uri;

[assembly: Xamarin.Forms.Dependency(typeof(BrameTix.Mobile.Droid.Services.NativeService))]

namespace BrameTix.Mobile.Droid.Services
{
    public class NativeService : INativeService
    {
        public string GetAppIdentifier()
        {
            return Application.Context.PackageName;
        }

        public void OpenDocument(string path, Stream stream)
        {
            var context = Application.Context;
            var file = new FileInfo(path);
            // The authority must match the one DocumentStorageContentProvider declares, the
            // package name plus ".fileprovider", or GetUriForFile fails.
            var uri = FileProvider.GetUriForFile(context, context.PackageName + ".fileprovider",
                new Java.IO.File(path));

            // The content URI is copied into its own "path" query parameter, and the provider's
            // OpenFile reads it back to find the file.
            var pathUri = uri.BuildUpon()
                .AppendQueryParameter("path", uri.ToString())
                .Build();

            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(pathUri, MimeTypeMap.Singleton.GetMimeTypeFromExtension(file.Extension.TrimStart('.')) ?? "*/*");
            // NewTask is needed because the activity is started from the application context
            // rather than from an Activity.
            intent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask | ActivityFlags.NewDocument);
            var activities = context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
            // Read access is granted to each package that can handle the intent, in addition to
            // the intent flag.
            foreach (var activity in activities)
            {
                var packageName = activity.ActivityInfo.PackageName;
                context.GrantUriPermission(packageName, pathUri, ActivityFlags.GrantReadUriPermission);
            }

            context.StartActivity(intent);
        }

        public async Task<bool> CameraPermissionGranted()
        {
            try
            {
                // Only Granted counts as true; Denied, Unknown and every other status return
                // false.
                return (await Permissions.CheckStatusAsync<Permissions.Camera>()) ==
                       PermissionStatus.Granted;
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public async Task<bool> CalendarReadPermissionGranted()
        {
            try
            {
                return (await Permissions.CheckStatusAsync<Permissions.CalendarRead>()) ==
                       PermissionStatus.Granted;
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public async Task<bool> CalendarWritePermissionGranted()
        {
            try
            {
                return (await Permissions.CheckStatusAsync<Permissions.CalendarWrite>()) ==
                       PermissionStatus.Granted;
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public async Task<bool> RequestCameraPermission()
        {
            try
            {
                // Camera requests go through ZXing's PermissionsHandler rather than
                // Xamarin.Essentials.
                return await PermissionsHandler.RequestPermissionsAsync();
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public async Task<bool> RequestCalendarReadPermission()
        {
            try
            {
                return (await Permissions.RequestAsync<Permissions.CalendarRead>()) == PermissionStatus.Granted;
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public async Task<bool> RequestCalendarWritePermission()
        {
            try
            {
                return (await Permissions.RequestAsync<Permissions.CalendarWrite>()) == PermissionStatus.Granted;
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public async Task LaunchShare(string url)
        {
            try
            {
                // Drops the first ten characters of url and parses the rest as a query string. A
                // url shorter than ten characters makes Substring throw, and that exception is
                // reported and rethrown.
                var result = ServiceStack.Pcl.HttpUtility.ParseQueryString(url.Substring(10));
                var urlVal = result["url"];
                var title = result["title"];
                var text = result["text"];
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = text,
                    Title = title,
                    Uri = urlVal
                });
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }
    }
}
