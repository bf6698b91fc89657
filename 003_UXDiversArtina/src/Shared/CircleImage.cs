using Xamarin.Forms;

namespace UXDivers.Artina.Shared
{
	/// <summary>
	/// An image drawn clipped to a circle, with a border of BorderThickness in BorderColor.
	/// </summary>
	public class CircleImage : Image
	{
		public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(
			propertyName: nameof(BorderColor),
			returnType: typeof(Color),
			declaringType: typeof(CircleImage),
			defaultValue: Color.Default);

		/// <summary>
		/// 0d, not 0: a default that does not match the double return type makes
		/// BindableProperty.Create throw.
		/// </summary>
		public static readonly BindableProperty BorderThicknessProperty = BindableProperty.Create(
			propertyName: nameof(BorderThickness),
			returnType: typeof(double),
			declaringType: typeof(CircleImage),
			defaultValue: 0d);

		public Color BorderColor
		{
			get => (Color)GetValue(BorderColorProperty);
			set => SetValue(BorderColorProperty, value);
		}

		public double BorderThickness
		{
			get => (double)GetValue(BorderThicknessProperty);
			set => SetValue(BorderThicknessProperty, value);
		}
	}
}
