/*
 * Shows a popup for entering and confirming a PIN, with animated entry and exit.
 * OnAppearingAnimationBegin puts the two entries and the button in their starting state.
 * OnAppearingAnimationEndAsync then slides and fades the entries in, one after the other, and
 * brings in the button last. On closing, the controls fade out, the frame shrinks to 170 and a
 * short pause follows before the close completes. Any exception in these animations goes to
 * AsyncErrorHandler.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;


namespace BrameTix.Mobile.Views.Security
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetupPinPage : PopupPage
    {
        #region Constructor
        
        public SetupPinPage()
        {
            InitializeComponent();
        }

        #endregion
        
        #region PopupPage Override
        
        protected override void OnAppearingAnimationBegin()
        {
            base.OnAppearingAnimationBegin();
            
            // -1 clears any fixed height, such as the one left by the hide animation, so the frame
            // sizes to its content.
            FrameContainer.HeightRequest = -1;

            // With animations off, controls go straight to their final look. Otherwise they get
            // the start values that OnAppearingAnimationEndAsync animates from.
            if (!IsAnimationEnabled)
            {
                LoginButton.Scale = 1;
                LoginButton.Opacity = 1;
                PinEntry.TranslationX = ConfirmPinEntry.TranslationX = 0;
                PinEntry.Opacity = ConfirmPinEntry.Opacity = 1;

                return;
            }

            LoginButton.Scale = 0.3;
            LoginButton.Opacity = 0;
            
            PinEntry.TranslationX = ConfirmPinEntry.TranslationX = -10;
            PinEntry.Opacity = ConfirmPinEntry.Opacity = 0;
        }
        
        protected override async Task OnAppearingAnimationEndAsync()
        {
            try
            {
                if(IsAnimationEnabled)
                {
                    uint translateLength = 400;
                    
                    await Task.WhenAll(
                        PinEntry.TranslateTo(0, 0, translateLength, Easing.SpringOut),
                        PinEntry.FadeTo(1, 250),
                        new Func<Task>(async() => 
                        {
                            await Task.Delay(200);
                            
                            await Task.WhenAll(ConfirmPinEntry.TranslateTo(0, 0, translateLength, Easing.SpringOut),
                                ConfirmPinEntry.FadeTo(1, 250));
                        
                        })());
                 
                    // The button animates only after both entries have finished.
                    await Task.WhenAll(LoginButton.ScaleTo(1, 250), LoginButton.FadeTo(1, 250));
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }
        }

        protected override async Task OnDisappearingAnimationBeginAsync()
        {
            try
            {
                if (IsAnimationEnabled)
                {
                    // The TaskCompletionSource turns the callback-based Animate into an awaitable,
                    // so closing waits for the shrink and the delay.
                    var taskSource = new TaskCompletionSource<bool>();
                    
                    // The current rendered height is the start value for shrinking the frame to
                    // 170.
                    var frameHeight = FrameContainer.Height;

                    await Task.WhenAll(
                        PinEntry.FadeTo(0, 250),
                        ConfirmPinEntry.FadeTo(0, 250),
                        LoginButton.FadeTo(0, 250));

                    FrameContainer.Animate("HideAnimation", (d) =>
                    {
                        FrameContainer.HeightRequest = d;
                    },
                    start: frameHeight, end: 170, length: 250, finished: async (d, b) =>
                    {
                        // Give a delay to allow page to close before other popups open
                        await Task.Delay(300);
                        taskSource.TrySetResult(true);
                    });
                    
                    await taskSource.Task;
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }
        }
        
        #endregion

        #region Event Handler

        private async void OnLogin(object sender, EventArgs e)
        {
            
        }
        
        private void OnCloseButtonTapped(object sender, EventArgs e)
        {
            CloseAllPopup();
        }
        
        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();

            // False keeps the base handling from popping this page again, because CloseAllPopup
            // already empties the stack.
            return false;
        }
        
        /// <summary>
        /// This pops every popup on the stack, not only this page.
        /// </summary>
        private async void CloseAllPopup()
        {
            await PopupNavigation.Instance.PopAllAsync();
        }

        #endregion
    }
}
