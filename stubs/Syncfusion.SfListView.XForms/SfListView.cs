// Stand-in for Syncfusion's SfListView (package not served here): a list view showing its items
// (from DataSource.Source when set, else ItemsSource) through ItemTemplate and following changes to
// that collection. There is no screen here, so the host's finger uses Tap and Swipe: a tap raises
// ItemTapped, a swipe creates the Left/RightSwipeTemplate content bound to the item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.Licensing;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
	public class ItemTappedEventArgs : EventArgs
	{
		public ItemTappedEventArgs(object itemData)
		{
			ItemData = itemData;
		}

		public object ItemData { get; }
	}

	public class SfListView : View, IViewContainer<View>
	{
		public static readonly BindableProperty ItemsSourceProperty =
			BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
				propertyChanged: (b, o, n) => ((SfListView)b).Refresh());

		public static readonly BindableProperty ItemTemplateProperty =
			BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null,
				propertyChanged: (b, o, n) => ((SfListView)b).Refresh());

		public static readonly BindableProperty LeftSwipeTemplateProperty =
			BindableProperty.Create(nameof(LeftSwipeTemplate), typeof(DataTemplate), typeof(SfListView), null);

		public static readonly BindableProperty RightSwipeTemplateProperty =
			BindableProperty.Create(nameof(RightSwipeTemplate), typeof(DataTemplate), typeof(SfListView), null);

		public static readonly BindableProperty ItemSizeProperty =
			BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 48d);

		public static readonly BindableProperty AllowSwipingProperty =
			BindableProperty.Create(nameof(AllowSwiping), typeof(bool), typeof(SfListView), false);

		private Syncfusion.DataSource.DataSource dataSource;
		private INotifyCollectionChanged observed;
		private List<object> items = new List<object>();
		private List<View> itemViews = new List<View>();

		public SfListView()
		{
			SyncfusionLicenseProvider.ValidateLicense("SfListView");
		}

		public event EventHandler<ItemTappedEventArgs> ItemTapped;

		public IEnumerable ItemsSource
		{
			get => (IEnumerable)GetValue(ItemsSourceProperty);
			set => SetValue(ItemsSourceProperty, value);
		}

		public Syncfusion.DataSource.DataSource DataSource
		{
			get => dataSource;
			set
			{
				dataSource = value;
				Refresh();
			}
		}

		public DataTemplate ItemTemplate
		{
			get => (DataTemplate)GetValue(ItemTemplateProperty);
			set => SetValue(ItemTemplateProperty, value);
		}

		public DataTemplate LeftSwipeTemplate
		{
			get => (DataTemplate)GetValue(LeftSwipeTemplateProperty);
			set => SetValue(LeftSwipeTemplateProperty, value);
		}

		public DataTemplate RightSwipeTemplate
		{
			get => (DataTemplate)GetValue(RightSwipeTemplateProperty);
			set => SetValue(RightSwipeTemplateProperty, value);
		}

		public double ItemSize
		{
			get => (double)GetValue(ItemSizeProperty);
			set => SetValue(ItemSizeProperty, value);
		}

		public bool AllowSwiping
		{
			get => (bool)GetValue(AllowSwipingProperty);
			set => SetValue(AllowSwipingProperty, value);
		}

		/// <summary>
		/// The items the list shows, in order.
		/// </summary>
		public IEnumerable<object> Items => items;

		/// <summary>
		/// The views made from ItemTemplate for Items, each bound to its item.
		/// </summary>
		public IReadOnlyList<View> ItemViews => itemViews;

		IList<View> IViewContainer<View>.Children => itemViews;

		/// <summary>
		/// The person taps a shown item.
		/// </summary>
		public void Tap(object itemData)
		{
			if (!items.Contains(itemData))
			{
				throw new ArgumentException("The item is not shown in the list.", nameof(itemData));
			}

			ItemTapped?.Invoke(this, new ItemTappedEventArgs(itemData));
		}

		/// <summary>
		/// The person swipes a shown item: a swipe to the right uncovers LeftSwipeTemplate, a swipe to
		/// the left RightSwipeTemplate. Returns the swipe view made for the item, or null when swiping
		/// is off or there is no template for that side.
		/// </summary>
		public View Swipe(object itemData, SwipeDirection direction)
		{
			if (!items.Contains(itemData))
			{
				throw new ArgumentException("The item is not shown in the list.", nameof(itemData));
			}

			DataTemplate template;
			switch (direction)
			{
				case SwipeDirection.Right: template = LeftSwipeTemplate; break;
				case SwipeDirection.Left: template = RightSwipeTemplate; break;
				default: throw new ArgumentException("A list item swipes only left or right.", nameof(direction));
			}

			if (!AllowSwiping || template == null)
			{
				return null;
			}

			return Realize(template, itemData);
		}

		private void Refresh()
		{
			var source = dataSource != null ? dataSource.Source : ItemsSource;
			var notifying = source as INotifyCollectionChanged;
			if (notifying != observed)
			{
				if (observed != null)
				{
					observed.CollectionChanged -= OnCollectionChanged;
				}

				observed = notifying;
				if (observed != null)
				{
					observed.CollectionChanged += OnCollectionChanged;
				}
			}

			items = source?.Cast<object>().ToList() ?? new List<object>();
			var template = ItemTemplate;
			itemViews = template == null ? new List<View>() : items.Select(i => Realize(template, i)).ToList();
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			Refresh();
		}

		/// <summary>
		/// Creates a template's view for an item, bound to it and attached under this list so
		/// resources and the page's names resolve.
		/// </summary>
		private View Realize(DataTemplate template, object item)
		{
			var content = template is DataTemplateSelector selector
				? selector.SelectTemplate(item, this).CreateContent()
				: template.CreateContent();

			if (content is ViewCell cell)
			{
				cell.BindingContext = item;
				cell.Parent = this;
				return cell.View;
			}

			var view = (View)content;
			view.BindingContext = item;
			view.Parent = this;
			return view;
		}
	}
}
