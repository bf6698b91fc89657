// Stand-in for the page-showing part of Xamarin.Forms.Platform.Android (its Platform and page
// renderers): follows which pages the activity shows, from the application's MainPage down through
// navigation and master-detail pages plus the popups above them; a page coming into view gets its
// views' renderers (those registered with ExportRenderer) and then SendAppearing, a page leaving it
// SendDisappearing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Android.Content;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	internal class Presenter
	{
		private static readonly HashSet<Assembly> scannedAssemblies = new HashSet<Assembly>();

		private readonly Context context;
		private readonly List<Page> shown = new List<Page>();
		private readonly HashSet<Element> watched = new HashSet<Element>();
		private readonly Dictionary<VisualElement, object> renderers = new Dictionary<VisualElement, object>();
		private bool refreshing;
		private bool again;

		public Presenter(Context context, Application application)
		{
			this.context = context;
			Application = application;
			application.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == nameof(Application.MainPage))
				{
					Refresh();
				}
			};
		}

		public Application Application { get; }

		/// <summary>
		/// The pages that have appeared and not yet disappeared.
		/// </summary>
		public IReadOnlyList<Page> Shown => shown.ToList();

		/// <summary>
		/// The page on top: the topmost popup, else the current page of MainPage descending
		/// through navigation pages and master-detail pages' Detail.
		/// </summary>
		public Page TopPage
		{
			get
			{
				var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
				if (popup != null)
				{
					return popup;
				}

				var page = Application.MainPage;
				while (true)
				{
					if (page is FlyoutPage flyoutPage && flyoutPage.Detail != null)
					{
						page = flyoutPage.Detail;
					}
					else if (page is IPageContainer<Page> container && container.CurrentPage != null)
					{
						page = container.CurrentPage;
					}
					else
					{
						return page;
					}
				}
			}
		}

		public object GetRenderer(VisualElement element)
		{
			return renderers.TryGetValue(element, out var renderer) ? renderer : null;
		}

		/// <summary>
		/// Brings what is shown in line with the pages: a nested change made while this runs (an
		/// OnAppearing that pushes a page) is handled by another pass.
		/// </summary>
		public void Refresh()
		{
			if (refreshing)
			{
				again = true;
				return;
			}

			refreshing = true;
			try
			{
				do
				{
					again = false;
					RefreshOnce();
				}
				while (again);
			}
			finally
			{
				refreshing = false;
			}
		}

		private void RefreshOnce()
		{
			RegisterRenderers();
			var target = new List<Page>();
			AddPage(target, Application.MainPage);
			foreach (var popup in PopupNavigation.Instance.PopupStack)
			{
				AddPage(target, popup);
			}

			for (var i = shown.Count - 1; i >= 0; i--)
			{
				var page = shown[i];
				if (!target.Contains(page))
				{
					shown.RemoveAt(i);
					page.SendDisappearing();
				}
			}

			var coming = target.Where(p => !shown.Contains(p)).ToList();
			foreach (var page in coming)
			{
				AttachTree(page);
			}

			foreach (var page in coming)
			{
				shown.Add(page);
				page.SendAppearing();
			}
		}

		private void AddPage(List<Page> pages, Page page)
		{
			if (page == null || pages.Contains(page))
			{
				return;
			}

			pages.Add(page);
			Watch(page);
			if (page is FlyoutPage flyoutPage)
			{
				AddPage(pages, flyoutPage.Flyout);
				AddPage(pages, flyoutPage.Detail);
			}
			else if (page is IPageContainer<Page> container)
			{
				AddPage(pages, container.CurrentPage);
			}
		}

		private void Watch(Page page)
		{
			if (!watched.Add(page))
			{
				return;
			}

			page.ChildAdded += OnChildAdded;
			page.PropertyChanged += OnPagePropertyChanged;
			if (page is NavigationPage navigationPage)
			{
				navigationPage.Pushed += (s, e) => Refresh();
				navigationPage.Popped += (s, e) => Refresh();
				navigationPage.PoppedToRoot += (s, e) => Refresh();
			}
		}

		private void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(NavigationPage.CurrentPage):
				case nameof(FlyoutPage.Detail):
				case nameof(FlyoutPage.Flyout):
				case nameof(MasterDetailPage.Master):
				case nameof(FlyoutPage.IsPresented):
					Refresh();
					break;
			}
		}

		/// <summary>
		/// A view added to a page on screen gets its renderer at once, as on Android.
		/// </summary>
		private void OnChildAdded(object sender, ElementEventArgs e)
		{
			if (e.Element is Page)
			{
				return;
			}

			for (var element = e.Element.Parent; element != null; element = element.Parent)
			{
				if (element is Page page)
				{
					if (shown.Contains(page))
					{
						RegisterRenderers();
						AttachTree(e.Element);
					}

					return;
				}
			}
		}

		private void AttachTree(Element element)
		{
			Attach(element);
			foreach (var child in element.LogicalChildren.ToList())
			{
				if (!(child is Page))
				{
					AttachTree(child);
				}
			}
		}

		private void Attach(Element element)
		{
			if (!(element is Page) && watched.Add(element))
			{
				element.ChildAdded += OnChildAdded;
			}

			if (!(element is VisualElement visualElement) || renderers.ContainsKey(visualElement))
			{
				return;
			}

			visualElement.IsPlatformEnabled = true;
			var type = Registrar.Registered.GetHandlerTypeForObject(visualElement);
			if (type == null || !typeof(IRenderer).IsAssignableFrom(type))
			{
				return;
			}

			var renderer = type.GetConstructor(new[] { typeof(Context) }) != null
				? Activator.CreateInstance(type, context)
				: Activator.CreateInstance(type);
			renderers[visualElement] = renderer;
			((IRenderer)renderer).SetElement(visualElement);
		}

		/// <summary>
		/// Registers the ExportRenderer attributes of assemblies loaded since the last look.
		/// </summary>
		private static void RegisterRenderers()
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				lock (scannedAssemblies)
				{
					if (!scannedAssemblies.Add(assembly) || assembly.IsDynamic)
					{
						continue;
					}
				}

				HandlerAttribute[] attributes;
				try
				{
					attributes = assembly.GetCustomAttributes(typeof(ExportRendererAttribute)).Cast<HandlerAttribute>().ToArray();
				}
				catch (Exception)
				{
					continue;
				}

				if (attributes.Length > 0)
				{
					Registrar.RegisterRenderers(attributes);
				}
			}
		}
	}
}
