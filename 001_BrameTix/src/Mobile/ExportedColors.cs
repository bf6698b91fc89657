using Xamarin.Forms;

namespace BrameTix.Mobile
{
    /// <summary>
    /// Shared app colors as RGBA values, all fully opaque (alpha 255), e.g. the accent is red 0,
    /// green 220, blue 212.
    /// </summary>
    public static class ExportedColors
    {
        public static readonly Color BackgroundColor = Color.FromRgba(238, 238, 238, 255);
        public static readonly Color AccentColor = Color.FromRgba(0, 220, 212, 255);
        public static readonly Color NotificationAccentColor = Color.FromRgba(244, 117, 39, 255);
        public static readonly Color InverseTextColor = Color.FromRgba(255, 255, 255, 255);
    }
}
