// Stand-in for Xamarin.Forms.Platform.Android's ViewRenderer<TView, TNativeView>: joins a Xamarin.Forms
// view to the native control that draws it. The platform creates one per view when the view's page
// is shown, hands it the view (OnElementChanged) and passes on the view's property changes
// (OnElementPropertyChanged).
using System;
using System.ComponentModel;
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs
		where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }

		public TElement NewElement { get; }
	}

	/// <summary>
	/// How the platform hands a view to a renderer whatever its view type.
	/// </summary>
	internal interface IRenderer
	{
		void SetElement(VisualElement element);
	}

	public abstract class ViewRenderer<TView, TNativeView> : IRenderer
		where TView : View
		where TNativeView : class
	{
		protected ViewRenderer(Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public TView Element { get; private set; }

		public TNativeView Control { get; private set; }

		public void SetElement(TView element)
		{
			var oldElement = Element;
			if (oldElement != null)
			{
				oldElement.PropertyChanged -= OnElementPropertyChanged;
			}

			Element = element;
			if (element != null)
			{
				element.PropertyChanged += OnElementPropertyChanged;
			}

			OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, element));
		}

		void IRenderer.SetElement(VisualElement element) => SetElement((TView)element);

		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}
	}
}
