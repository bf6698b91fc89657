// Stand-in for the phone's display as far as Xamarin.Forms draws on it: the host (the Launcher, the
// tests) reads here what the screen shows, the page on top, its title and its visible texts, and
// the renderers made for its views. Reads run on the main thread. (Alerts, dialogs and toasts are
// listed in Android.Device.Screen.)
using System;
using System.Collections.Generic;
using System.Linq;
using Android;

namespace Xamarin.Forms.Platform.Android
{
	public static class Screen
	{
		/// <summary>
		/// The page on top: the topmost popup, else the current page of MainPage descending
		/// through navigation pages and master-detail pages' Detail; null before an app loads.
		/// </summary>
		public static Page Page => OnMain(() => Presenter?.TopPage);

		public static string Title => OnMain(() => Presenter?.TopPage?.Title);

		/// <summary>
		/// The texts of the visible labels and buttons of the page on top, in layout order: its
		/// logical children, and the Children of a view that draws views of its own
		/// (IViewContainer&lt;View&gt;, e.g. a list's item views).
		/// </summary>
		public static IReadOnlyList<string> Texts => OnMain(() =>
		{
			var texts = new List<string>();
			var page = Presenter?.TopPage;
			if (page != null)
			{
				CollectTexts(page, texts);
			}

			return (IReadOnlyList<string>)texts;
		});

		/// <summary>
		/// Every page that has appeared and not disappeared: containers, their current pages and
		/// the popups.
		/// </summary>
		public static IReadOnlyList<Page> ShownPages => OnMain(() => Presenter?.Shown ?? new List<Page>());

		/// <summary>
		/// The renderer the platform created for a view (ExportRenderer), or null.
		/// </summary>
		public static object GetRenderer(VisualElement element) => OnMain(() => Presenter?.GetRenderer(element));

		private static Presenter Presenter => FormsAppCompatActivity.Current?.Presenter;

		private static void CollectTexts(Element element, List<string> texts)
		{
			if (element is VisualElement visual && !visual.IsVisible)
			{
				return;
			}

			switch (element)
			{
				case Label label:
					var text = label.Text ?? label.FormattedText?.ToString();
					if (!string.IsNullOrEmpty(text))
					{
						texts.Add(text);
					}

					break;
				case Button button:
					if (!string.IsNullOrEmpty(button.Text))
					{
						texts.Add(button.Text);
					}

					break;
			}

			var children = element.LogicalChildren.ToList();
			if (element is IViewContainer<View> container)
			{
				children.AddRange(container.Children.Where(c => !children.Contains(c)));
			}

			foreach (var child in children)
			{
				if (!(child is Page))
				{
					CollectTexts(child, texts);
				}
			}
		}

		private static T OnMain<T>(Func<T> read)
		{
			if (Phone.IsMainThread)
			{
				return read();
			}

			T result = default(T);
			Phone.MainContext.Send(_ => result = read(), null);
			return result;
		}
	}
}
