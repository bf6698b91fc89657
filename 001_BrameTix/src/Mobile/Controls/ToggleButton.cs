using Xamarin.Forms;

namespace BrameTix.Mobile.Controls
{
	public class ToggleButton : Button
	{
		/// <summary>
		/// Every change of IsToggled recolours the button through Bind.
		/// </summary>
		public static readonly BindableProperty IsToggledProperty =
			BindableProperty.Create("IsToggled", typeof(bool), typeof(ToggleButton), false, propertyChanged: (bindable, value, newValue) =>
			{
				((ToggleButton)bindable).Bind();
			}, defaultBindingMode: BindingMode.OneWay);

		public bool IsToggled
		{
			get { return (bool)GetValue(IsToggledProperty); }
			set { SetValue(IsToggledProperty, value); }
		}

		Color _bgColour, _textColor;

		bool _initialised;

		public ToggleButton()
		{
			// The untoggled defaults are fully transparent white behind black text.
			_bgColour = Color.White.MultiplyAlpha(0);
			_textColor = Color.Black;
			CornerRadius = 1;
		}

		/// <summary>
		/// The colours set at this point become the untoggled pair; an unset colour keeps its
		/// default, and while toggled the pair is kept, as the colours shown are swapped. Bind does
		/// nothing until this has run once.
		/// </summary>
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (!_initialised || !IsToggled)
			{
				_bgColour = BackgroundColor == Color.Default ? _bgColour : BackgroundColor;
				_textColor = TextColor == Color.Default ? _textColor : TextColor;
			}

			_initialised = true;
			Bind();
		}

		protected virtual void Bind()
		{
			if (BindingContext == null || !_initialised)
			{
				return;
			}

			// Toggling swaps text and background, both made opaque. With the defaults, toggled
			// shows opaque white text on black.
			TextColor = IsToggled ? RemoveTransparency(_bgColour) : _textColor;
			BackgroundColor = IsToggled ? RemoveTransparency(_textColor) : _bgColour;
			BorderColor = IsToggled ? BackgroundColor : TextColor;
		}

		/// <summary>
		/// Hue, luminosity and saturation are copied back from the input, so the result is the same
		/// colour at full opacity.
		/// </summary>
		internal static Color RemoveTransparency(Color color)
		{
			var result = Color.FromRgb(color.R * 255, color.G * 255, color.B * 255);

			result = result.WithHue(color.Hue);
			result = result.WithLuminosity(color.Luminosity);
			return result.WithSaturation(color.Saturation);
		}
	}
}
