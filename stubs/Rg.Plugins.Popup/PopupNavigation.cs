// Stand-in for Rg.Plugins.Popup's PopupNavigation (package not served here): keeps the stack of
// popups shown above the app's pages. A pushed popup is attached under the app's main page, gets
// SendAppearing and its appearing animation; a removed one its disappearing animation and
// SendDisappearing, as the platform does. Pushed and Popped let the phone follow the popups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Events
{
	public class PopupNavigationEventArgs : EventArgs
	{
		public PopupNavigationEventArgs(PopupPage page)
		{
			Page = page;
		}

		public PopupPage Page { get; }
	}
}

namespace Rg.Plugins.Popup.Contracts
{
	public interface IPopupNavigation
	{
		event EventHandler<PopupNavigationEventArgs> Pushed;

		event EventHandler<PopupNavigationEventArgs> Popped;

		/// <summary>
		/// The popups shown, bottom first.
		/// </summary>
		IReadOnlyList<PopupPage> PopupStack { get; }

		Task PushAsync(PopupPage page, bool animate = true);

		Task PopAsync(bool animate = true);

		Task PopAllAsync(bool animate = true);
	}
}

namespace Rg.Plugins.Popup.Services
{
	public static class PopupNavigation
	{
		public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
	}

	internal class PopupNavigationImpl : IPopupNavigation
	{
		private readonly List<PopupPage> stack = new List<PopupPage>();

		public event EventHandler<PopupNavigationEventArgs> Pushed;

		public event EventHandler<PopupNavigationEventArgs> Popped;

		public IReadOnlyList<PopupPage> PopupStack
		{
			get
			{
				lock (stack)
				{
					return stack.ToList();
				}
			}
		}

		public async Task PushAsync(PopupPage page, bool animate = true)
		{
			if (page == null)
			{
				throw new ArgumentNullException(nameof(page));
			}

			lock (stack)
			{
				if (stack.Contains(page))
				{
					throw new InvalidOperationException("The popup is already shown.");
				}

				stack.Add(page);
			}

			animate = animate && page.IsAnimationEnabled;
			page.Parent = Application.Current?.MainPage;
			page.PreparingAnimation(animate);
			page.SendAppearing();
			await page.AppearingAnimation(animate);
			Pushed?.Invoke(this, new PopupNavigationEventArgs(page));
		}

		public Task PopAsync(bool animate = true)
		{
			PopupPage page;
			lock (stack)
			{
				if (stack.Count == 0)
				{
					throw new InvalidOperationException("No popup is shown.");
				}

				page = stack[stack.Count - 1];
			}

			return RemovePageAsync(page, animate);
		}

		public Task PopAllAsync(bool animate = true)
		{
			List<PopupPage> pages;
			lock (stack)
			{
				if (stack.Count == 0)
				{
					throw new InvalidOperationException("No popup is shown.");
				}

				pages = stack.ToList();
			}

			return Task.WhenAll(pages.Select(p => RemovePageAsync(p, animate)));
		}

		/// <summary>
		/// Takes the popup off the stack at once, so a second close while it animates out does
		/// nothing, then animates it out and detaches it.
		/// </summary>
		internal async Task RemovePageAsync(PopupPage page, bool animate)
		{
			lock (stack)
			{
				if (!stack.Remove(page))
				{
					return;
				}
			}

			animate = animate && page.IsAnimationEnabled;
			await page.DisappearingAnimation(animate);
			page.SendDisappearing();
			page.DisposingAnimation(animate);
			page.Parent = null;
			Popped?.Invoke(this, new PopupNavigationEventArgs(page));
		}
	}
}
