/*
 * Code-behind for a login screen. The constructor binds a new view model, and the button handlers
 * open a sign-up link, scan a QR code to register through a navigator resolved from the container,
 * or send the entered credentials to the repository. Each time the page appears, it pads itself
 * for the iOS top safe area. It then prompts for a fingerprint if a session id is stored,
 * fingerprint hardware is available and the server confirms the session. A successful login stores
 * the returned session id, which that check reads later, and failures are written to the view
 * model's error fields.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using BrameTix.Mobile.Helpers;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Models.Security;
using BrameTix.Mobile.Repositories;
using BrameTix.Mobile.Utility;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Serilog;
using ServiceStack;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace BrameTix.Mobile.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage
    {
        /// <summary>
        /// The same instance is set as BindingContext, so the login handler reads the typed
        /// credentials from it and its error messages reach the bound controls.
        /// </summary>
        LoginViewModel loginViewModel;

        public LoginPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            loginViewModel = new LoginViewModel();
            BindingContext = loginViewModel;
        }

        public void OnSignupButtonClicked(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri(Repository.GetSignUpUrl()));
        }

        public async void OnScanButtonClicked(object sender, EventArgs e)
        {
            var scanner = new ScanQr(this);
            var qrCode = await scanner.Scan();
            // A blank or whitespace result skips registration.
            if (!string.IsNullOrWhiteSpace(qrCode))
            {
                var navigator = Bootstrapper.Container.Resolve<Navigator>();
                await navigator.Register(qrCode);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Padding = new Thickness(0, On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets().Top, 0, 0);
            // Not awaited, so the page keeps appearing while the check runs; AutoLogin catches its
            // own exceptions.
            AutoLogin();
        }

        private async Task AutoLogin()
        {
            try
            {
                // The local session id and device checks come first, so no server call is made
                // without a stored session and fingerprint support.
                if (!string.IsNullOrWhiteSpace(Settings.SessionId) && await CrossFingerprint.Current.IsAvailableAsync())
                {
                    var validSession = await Repository.SessionIsValid();
                    // A failed request counts the same as an invalid session, and no prompt is
                    // shown.
                    if (validSession.Success && validSession.Result)
                    {
                        await CrossFingerprint.Current.AuthenticateAsync(
                            new AuthenticationRequestConfiguration("Login", "Place your fingerprint on the Home button to log on."));
                    }
                }
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
            }
        }

        async void OnLoginButtonClicked(object sender, EventArgs e)
        {
            // Clears earlier messages so only this attempt's errors remain.
            loginViewModel.UserNameError = "";
            loginViewModel.PasswordError = "";

            var result = await Repository.Authenticate(loginViewModel.UserName, loginViewModel.Password);

            if (result.Success)
            {
                Settings.SessionId  = result.Result.SessionId;
            }
            else if (result.Exception is WebServiceException webServiceException)
            {
                var errors = webServiceException.GetFieldErrors();
                if (!errors.Any()) // something happened outside of the login form, such as us not being able to reach the service, etc
                {
                    loginViewModel.UserNameError = webServiceException.Message;
                }
                else
                {
                    // Only Password and UserName errors are shown, and if one field has several,
                    // the last one wins.
                    foreach (var errorResponse in errors)
                    {
                        if (errorResponse.FieldName == "Password")
                            loginViewModel.PasswordError = errorResponse.Message;
                        if (errorResponse.FieldName == "UserName")
                            loginViewModel.UserNameError = errorResponse.Message;
                    }
                }
            }
        }
    }
}
