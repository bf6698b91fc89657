/*
 * A reusable navigation bar view that exposes a title and two visibility flags as bindable
 * properties, and handles taps on its hamburger and search icons. Each tap handler climbs the
 * parent chain from the bar to find a page and act on it. The hamburger handler opens the master
 * pane of a MasterDetailPage, and the search handler calls ToggleSearch on a HomePage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrameTix.Mobile
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class CustomNavBar : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
          propertyName: "Title",
          returnType: typeof( string ),
          declaringType: typeof( CustomNavBar ),
          defaultValue: default( string ),
          defaultBindingMode: BindingMode.TwoWay );

        /// <summary>
        /// Both flags default to true, and two-way mode lets changes made on the view flow back to
        /// the binding source.
        /// </summary>
        public static readonly BindableProperty ShowSearchProperty = BindableProperty.Create(
            propertyName: "ShowSearch",
            returnType: typeof( bool ),
            declaringType: typeof( CustomNavBar ),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay );

        public static readonly BindableProperty ShowHamburgerProperty = BindableProperty.Create(
            propertyName: "ShowHamburger",
            returnType: typeof( bool ),
            declaringType: typeof( CustomNavBar ),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay );

        public string Title
        {
            get => (string)GetValue( TitleProperty );
            set => SetValue( TitleProperty, value );
        }

        public bool ShowSearch
        {
            get => (bool)GetValue( ShowSearchProperty );
            set => SetValue( ShowSearchProperty, value );
        }

        public bool ShowHamburger
        {
            get => (bool)GetValue( ShowHamburgerProperty );
            set => SetValue( ShowHamburgerProperty, value );
        }

        public CustomNavBar()
        {
            InitializeComponent();
        }

        public void OnHamburgerIconTapped( object sender, System.EventArgs e )
        {
            Element parent = this;

            while ( parent.Parent != null )
            {
                parent = parent.Parent;
                // The match is by type name, not by type; when no ancestor is named RootPage, the
                // loop ends at the topmost ancestor instead.
                if ( parent.GetType().Name == "RootPage" ) break;
            }

            // Whichever element the loop stopped on is opened only if it is a MasterDetailPage;
            // otherwise the tap does nothing.
            if ( parent is MasterDetailPage masterDetailPage )
                masterDetailPage.IsPresented = true;
        }

        public void OnSearchIconTapped( object sender, System.EventArgs e )
        {
            Element parent = this;

            while ( parent.Parent != null )
            {
                parent = parent.Parent;
                if ( parent is HomePage ) break;
            }

            // The type test is repeated because the loop also ends at the topmost ancestor when no
            // HomePage lies above the bar.
            if ( parent is HomePage homePage )
                homePage.ToggleSearch();
        }
    }
}
