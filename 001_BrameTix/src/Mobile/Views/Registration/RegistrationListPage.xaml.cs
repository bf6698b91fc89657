/*
 * Shows the saved registrations in a Syncfusion list and lets the user add, open, show as a QR
 * code or remove them. The page is bound to a RegistrationsViewModel, and its RegistrationList
 * feeds the list's DataSource each time the page appears. Deletions update both Settings and that
 * list. Branch info callbacks hide the root while loading, then show it and set the add, join and
 * register buttons from the branch's features and texts. Buttons push a camera-based add page or
 * browser pages for the current branch id, and tapping an item asks for calendar permissions
 * before opening that registration.
 */
using System;
using System.Threading.Tasks;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Interfaces;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Notifications;
using BrameTix.Mobile.Repositories;
using BrameTix.Mobile.Views.Base;
using BrameTix.Mobile.Views.Registration.Templates;
using BrameTix.Mobile.Views.Security;
using BrameTix.Interfaces.Models.App;
using BrameTix.Interfaces.Models.Branch;
using BrameTix.Interfaces.Models.Member;
using BrameTix.Mobile.ViewModel.Registration;
using Syncfusion.DataSource;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace BrameTix.Mobile.Views.Registration
{
    using Registration = BrameTix.Interfaces.Models.App.Registration;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationListPage : BaseContentPage
    {
        string notificationMessageJson;
        bool isLoaded;

        public RegistrationListPage(string notificationMessageJson)
        {
            InitializeComponent();

            BindingContext = new RegistrationsViewModel();

            this.notificationMessageJson = notificationMessageJson;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A JSON payload passed in from a notification navigates once: it is used up when it
            // has been followed.
            if (!string.IsNullOrWhiteSpace(notificationMessageJson))
            {
                Navigator.NavigateToRegistrationJson(notificationMessageJson);
                notificationMessageJson = null;
            }

            // A new DataSource wrapping the view model's RegistrationList is built on every
            // appearance, not once in the constructor.
            listView.DataSource = new DataSource
            {
                Source = ((RegistrationsViewModel)BindingContext).RegistrationList
            };
        }

        protected override void OnBranchInfoLoading()
        {
            // Hides all page content while branch info loads; the parameterless OnBranchInfoLoaded
            // below makes it visible again.
            Root.IsVisible = false;
        }

        protected override void OnBranchInfoLoaded()
        {
            Root.IsVisible = true;
        }

        protected override void OnBranchInfoLoaded(BranchAppInfo info)
        {
            base.OnBranchInfoLoaded(info);

            if (info == null)
            {
                return;
            }

            // When the stored branch id is -2, only the add button is relabelled and the rest of
            // info is ignored, so the join and register buttons keep their XAML state.
            if (GlobalSettings.GetAppBranchId() == -2)
            {
                AddButton.Text = "Add User";
                return;
            }
            
            JoinButton.IsVisible = info.HasAppFeature(AppFeature.JoinOnline);
            // Register is shown only when Join is not; a branch with both JoinOnline and
            // RegistrationForm shows just the Join button.
            RegisterButton.IsVisible = info.HasAppFeature(AppFeature.RegistrationForm) && !JoinButton.IsVisible;

            // Each custom text replaces a label only when it is non-blank; otherwise the XAML
            // default stays.
            if (!string.IsNullOrWhiteSpace(info.AddText))
            {
                AddButton.Text = info.AddText;
            }

            if (!string.IsNullOrWhiteSpace(info.JoinText))
            {
                JoinButton.Text = info.JoinText;
            }

            if (!string.IsNullOrWhiteSpace(info.RegisterText))
            {
                RegisterButton.Text = info.RegisterText;
            }

            if (!string.IsNullOrWhiteSpace(info.TitleText))
            {
                TitleLabel.Text= info.TitleText;
            }
        }
        
        public void OnSignupButtonClicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri(Repository.GetSignUpUrl()));
        }

        public async void OnDebugScanButtonClicked(object sender, EventArgs e)
        {
            // Encrypts a fixed pipe-separated string with the Encrypt extension and registers it
            // the same way a scanned code would be.
            await Navigator.Register("U|5ACE102D-AF60-42B3-BCAB-4CD7CFE5D9AC|1|2020-01-01|DEV".Encrypt());
        }

        public async void OnScanButtonClicked(object sender, EventArgs e)
        {
            // If an AddClubPage is already on the navigation stack, the top page is popped instead
            // of pushing a second add page.
            if (this.IsPageInNavigationStack<AddClubPage>(Navigation))
            {
                Navigator.Pop();
                return;
            }

            var nativeService = DependencyService.Resolve<INativeService>();

            if (!await nativeService.CameraPermissionGranted())
            {
                await nativeService.RequestCameraPermission();

                // After a request it waits a second, then checks again; that second result goes to
                // AddClubPage, which receives false if permission was refused.
                await Task.Delay(1000);
            }

            var cameraPermissionGranted = await nativeService.CameraPermissionGranted();

            var addClubPage = new AddClubPage(this, cameraPermissionGranted);

            await Navigator.Push(addClubPage);
        }

        public async void OnJoinButtonClicked(object sender, EventArgs e)
        {
            var id = GlobalSettings.GetAppBranchId();

            // With no stored branch id there is no URL to build, so the tap does nothing.
            if (!id.HasValue)
            {
                return;
            }

            var page = new BrowserPage(Repository.GetSiteOnlineJoining(id.Value));

            await Navigator.Push(page);
        }

        public async void OnRegisterButtonClicked(object sender, EventArgs e)
        {
            var id = GlobalSettings.GetAppBranchId();

            if (!id.HasValue)
            {
                return;
            }

            var page = new BrowserPage(Repository.GetSiteRegister(id.Value));

            await Navigator.Push(page);
        }

        public System.Windows.Input.ICommand ShowQrCommand
        {
            get
            {
                // A new Command is created on each get; its parameter is cast to Registration, and
                // a null parameter returns without doing anything.
                return new Command(async r =>
                {
                    var registration = (Registration)r;

                    if (registration == null)
                    {
                        return;
                    }

                    // If Member is null, both the name and the card number are passed as null.
                    await Navigator.ShowPopup(new ShowQrCodePage(registration.Member?.FullName, registration.Member?.CardNumber));
                });
            }
        }

        public System.Windows.Input.ICommand DeleteCommand
        {
            get
            {
                return new Command(async r =>
                {
                    var registration = (Registration)r;

                    if (registration == null)
                    {
                        return;
                    }

                    // Runs inside UIHelper.Execute under the given label. The stored entry is
                    // removed by key first, then the item leaves the bound list, which updates the
                    // list view.
                    await UIHelper.Execute("Removing Registration", async () =>
                    {
                        Settings.RemoveRegistration(registration.Key);

                        ((RegistrationsViewModel)BindingContext).RegistrationList.Remove(registration);
                    });
                });
            }
        }

        async void SfListView_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (!(e.ItemData is Registration registration))
            {
                return;
            }

            // The whole saved registration list, not just the tapped item, is handed to
            // SNSUtils.SetRegistrationData before navigating.
            await SNSUtils.SetRegistrationData(Settings.RegistrationList);

            var nativeService = DependencyService.Resolve<INativeService>();

            // Read and write calendar permissions are each requested only if not already granted,
            // and navigation goes ahead whatever the user answers.
            if (!await nativeService.CalendarReadPermissionGranted())
            {
                await nativeService.RequestCalendarReadPermission();
            }

            if (!await nativeService.CalendarWritePermissionGranted())
            {
                await nativeService.RequestCalendarWritePermission();
            }

            await Navigator.NavigateToRegistration(registration);
        }
    }
}
