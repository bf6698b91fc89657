/*
 * A modal page that shows a WebView filling an absolutely laid-out area inside a scroll view.
 * SetUrl queues the source change on the main thread, so it can be called from any thread. The
 * back button closes the page by popping the modal stack.
 */
using System;
using Xamarin.Forms;

namespace BrameTix.Mobile.Controls
{
	public class InAppBrowserCode : ContentPage
	{
		protected WebView webView;

		public InAppBrowserCode()
		{
			Title = "Browser";
			BackgroundColor = Color.White;

			var scrollView = new ScrollView();
			var layout = new AbsoluteLayout
			{
				Margin = new Thickness(35)
			};

			webView = new WebView 
      {
			};

			AbsoluteLayout.SetLayoutBounds(webView, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(webView, AbsoluteLayoutFlags.All);

			webView.Navigating += Navigating;

			layout.Children.Add(webView);

			scrollView.Content = layout;

			Content = scrollView;
		}

		/// <summary>
		/// Empty hook subscribed in the constructor. A subclass overrides it to inspect a
		/// navigation or to cancel it through e.Cancel.
		/// </summary>
		protected virtual void Navigating(object sender, WebNavigatingEventArgs e)
		{
			
		}

		public void SetUrl(string url)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				webView.Source = new UrlWebViewSource
				{
					Url = url
				};
			});
		}

		protected override bool OnBackButtonPressed()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PopModalAsync();
			});

			// Returning true stops the platform's own back handling, so the queued pop is the only
			// effect.
			return true;
		}
	}
}
