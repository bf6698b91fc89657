// Stand-in for Rg.Plugins.Popup's animations (package not served here): ScaleAnimation scales and
// slides a popup's content in and out with Xamarin.Forms' view animations.
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums
{
	public enum MoveAnimationOptions
	{
		Center,
		Left,
		Right,
		Top,
		Bottom,
		None,
	}
}

namespace Rg.Plugins.Popup.Interfaces.Animations
{
	public interface IPopupAnimation
	{
		void Preparing(View content, PopupPage page);

		void Disposing(View content, PopupPage page);

		Task Appearing(View content, PopupPage page);

		Task Disappearing(View content, PopupPage page);
	}
}

namespace Rg.Plugins.Popup.Animations
{
	public class ScaleAnimation : IPopupAnimation
	{
		public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Center;

		public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Center;

		/// <summary>
		/// The content's scale as it starts to appear.
		/// </summary>
		public double ScaleIn { get; set; } = 0.8;

		/// <summary>
		/// The content's scale as it finishes disappearing.
		/// </summary>
		public double ScaleOut { get; set; } = 0.8;

		public uint DurationIn { get; set; } = 200;

		public uint DurationOut { get; set; } = 200;

		public Easing EasingIn { get; set; } = Easing.SinOut;

		public Easing EasingOut { get; set; } = Easing.SinIn;

		public void Preparing(View content, PopupPage page)
		{
			if (content == null)
			{
				return;
			}

			var (x, y) = Offset(PositionIn, page);
			content.Scale = ScaleIn;
			content.TranslationX = x;
			content.TranslationY = y;
		}

		public void Disposing(View content, PopupPage page)
		{
			if (content == null)
			{
				return;
			}

			content.Scale = 1;
			content.TranslationX = 0;
			content.TranslationY = 0;
		}

		public Task Appearing(View content, PopupPage page)
		{
			if (content == null)
			{
				return Task.CompletedTask;
			}

			return Task.WhenAll(
				content.ScaleTo(1, DurationIn, EasingIn),
				content.TranslateTo(0, 0, DurationIn, EasingIn));
		}

		public Task Disappearing(View content, PopupPage page)
		{
			if (content == null)
			{
				return Task.CompletedTask;
			}

			var (x, y) = Offset(PositionOut, page);
			return Task.WhenAll(
				content.ScaleTo(ScaleOut, DurationOut, EasingOut),
				content.TranslateTo(x, y, DurationOut, EasingOut));
		}

		/// <summary>
		/// Where the content sits off screen for a position: a page height above or below, a page
		/// width to the left or right, or in place.
		/// </summary>
		private static (double x, double y) Offset(MoveAnimationOptions position, PopupPage page)
		{
			var width = Math.Max(0, page.Width);
			var height = Math.Max(0, page.Height);
			switch (position)
			{
				case MoveAnimationOptions.Top: return (0, -height);
				case MoveAnimationOptions.Bottom: return (0, height);
				case MoveAnimationOptions.Left: return (-width, 0);
				case MoveAnimationOptions.Right: return (width, 0);
				default: return (0, 0);
			}
		}
	}
}
