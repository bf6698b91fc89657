// Stand-in for Rg.Plugins.Popup's Android entry points (package not served here): Init with the
// activity, and the back button, which goes to the topmost popup first and closes it unless the
// popup handles it.
using System;
using System.Linq;
using Android.Content;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
	public static class Popup
	{
		/// <summary>
		/// The activity the popups are shown in.
		/// </summary>
		public static Context Context { get; private set; }

		public static void Init(Context context)
		{
			Context = context;
		}

		/// <summary>
		/// True when a popup took the back button; otherwise the handler runs.
		/// </summary>
		public static bool SendBackPressed(Action backPressedHandler = null)
		{
			var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
			if (popup != null)
			{
				if (!popup.SendBackButtonPressed())
				{
					Device.BeginInvokeOnMainThread(async () => await PopupNavigation.Instance.PopAsync());
				}

				return true;
			}

			backPressedHandler?.Invoke();
			return false;
		}
	}
}
