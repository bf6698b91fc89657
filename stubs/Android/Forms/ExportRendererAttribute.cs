// Stand-in for Xamarin.Forms.Platform.Android's ExportRendererAttribute: the app names the renderer
// that draws a Xamarin.Forms view on Android, and the platform registers it with Xamarin.Forms'
// Registrar.
using System;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target)
			: base(handler, target)
		{
		}
	}
}
