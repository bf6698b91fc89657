// Stand-in for ZXing.Net.Mobile's Android side (package not served here): the camera permission
// request through the current activity, completed when the activity passes the answer on, and the
// Forms platform's Init. There are no native scanner views to register: the camera stand-in in
// ZXing.Net.Mobile.Forms feeds the scanner views.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Plugin.CurrentActivity;

namespace ZXing.Net.Mobile.Android
{
	public static class PermissionsHandler
	{
		private const int RequestCode = 101;
		private const string CameraPermission = "android.permission.CAMERA";
		private static TaskCompletionSource<bool> request;

		/// <summary>
		/// True when the phone grants the camera, asking its user when it has not yet.
		/// </summary>
		public static Task<bool> RequestPermissionsAsync()
		{
			if (Application.Context.CheckSelfPermission(CameraPermission) == Permission.Granted)
			{
				return Task.FromResult(true);
			}

			if (request != null && !request.Task.IsCompleted)
			{
				return request.Task;
			}

			request = new TaskCompletionSource<bool>();
			var activity = Xamarin.Essentials.Platform.CurrentActivity ?? CrossCurrentActivity.Current.Activity;
			activity.RequestPermissions(new[] { CameraPermission }, RequestCode);
			return request.Task;
		}

		public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			if (requestCode != RequestCode || request == null)
			{
				return;
			}

			request.TrySetResult(grantResults.All(r => r == Permission.Granted));
		}
	}
}

namespace ZXing.Net.Mobile.Forms.Android
{
	public static class Platform
	{
		public static void Init()
		{
		}
	}
}
