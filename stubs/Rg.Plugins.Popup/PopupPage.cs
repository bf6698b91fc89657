// Stand-in for Rg.Plugins.Popup's PopupPage (package not served here): a ContentPage shown above the
// app's pages by PopupNavigation, with the animation hooks the app's popup pages override.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
	public class PopupPage : ContentPage
	{
		public static readonly BindableProperty IsAnimationEnabledProperty =
			BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(PopupPage), true);

		public static readonly BindableProperty AnimationProperty =
			BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage),
				defaultValueCreator: b => new ScaleAnimation());

		public bool IsAnimationEnabled
		{
			get => (bool)GetValue(IsAnimationEnabledProperty);
			set => SetValue(IsAnimationEnabledProperty, value);
		}

		public IPopupAnimation Animation
		{
			get => (IPopupAnimation)GetValue(AnimationProperty);
			set => SetValue(AnimationProperty, value);
		}

		/// <summary>
		/// The person tapped outside the popup's content: the popup closes unless OnBackgroundClicked
		/// returns false.
		/// </summary>
		public async Task SendBackgroundClick()
		{
			if (OnBackgroundClicked())
			{
				await ((PopupNavigationImpl)PopupNavigation.Instance).RemovePageAsync(this, true);
			}
		}

		/// <summary>
		/// In this stub this always returns true, so every background tap closes the popup; in
		/// Rg.Plugins.Popup it returns the page's CloseWhenBackgroundIsClicked setting, which this
		/// stub does not have.
		/// </summary>
		protected virtual bool OnBackgroundClicked()
		{
			return true;
		}

		protected virtual void OnAppearingAnimationBegin()
		{
		}

		protected virtual Task OnAppearingAnimationEndAsync()
		{
			return Task.CompletedTask;
		}

		protected virtual Task OnDisappearingAnimationBeginAsync()
		{
			return Task.CompletedTask;
		}

		internal void PreparingAnimation(bool animate)
		{
			if (animate)
			{
				Animation?.Preparing(Content, this);
			}
		}

		internal async Task AppearingAnimation(bool animate)
		{
			OnAppearingAnimationBegin();
			if (animate && Animation != null)
			{
				await Animation.Appearing(Content, this);
			}

			await OnAppearingAnimationEndAsync();
		}

		internal async Task DisappearingAnimation(bool animate)
		{
			await OnDisappearingAnimationBeginAsync();
			if (animate && Animation != null)
			{
				await Animation.Disappearing(Content, this);
			}
		}

		internal void DisposingAnimation(bool animate)
		{
			if (animate)
			{
				Animation?.Disposing(Content, this);
			}
		}
	}
}
