/*
 * Static UI helpers for the Xamarin.Forms app: one shared loading dialog with a nesting counter, a
 * retrying Execute wrapper built on Polly, branch theming, and launchers for the browser, sharing
 * and the device calendar. Execute calls ShowMessage before running its action and HideMessage
 * once afterwards, whether it succeeded or failed. Nested Execute calls therefore share one
 * dialog, which closes only when the counter falls back to zero. Branch loading goes through
 * Execute and then SetBranchAppInfo, which caches the info in GlobalSettings and writes its colors
 * into application resources.
 */
using Acr.UserDialogs;
using Autofac;
using BrameTix.Interfaces.Models.Branch;
using BrameTix.Mobile.Models;
using BrameTix.Mobile.Repositories;
using BrameTix.Mobile.Views.Base;
using Newtonsoft.Json;
using Polly;
using ServiceStack.Pcl;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Calendar = Plugin.Calendars.Abstractions.Calendar;
using CalendarEvent = Plugin.Calendars.Abstractions.CalendarEvent;
using CalendarEventReminder = Plugin.Calendars.Abstractions.CalendarEventReminder;

namespace BrameTix.Mobile.Helpers
{
    public static class UIHelper
    {
        static object loadingDialogLock = new object();
        /// <summary>
        /// The single dialog shared by every ShowMessage and HideMessage call; null means no dialog
        /// is showing.
        /// </summary>
        static IProgressDialog loadingDialog = null;
        /// <summary>
        /// Counts ShowMessage calls still waiting for a matching HideMessage, e.g. two nested
        /// ShowMessage calls give 2, and only the second HideMessage closes the dialog.
        /// </summary>
        static int loadingDialogStack = 0;

        public static async Task OpenBrowser(Uri uri)
        {
            await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        /// <summary>
        /// Creates the dialog and resets the counter if none is open, otherwise only retitles it;
        /// increaseStack false changes the title without adding a level that would need its own
        /// HideMessage.
        /// </summary>
        public static void ShowMessage(string message, bool increaseStack = true)
        {
            if (loadingDialog == null)
            {
                loadingDialogStack = 0;
                loadingDialog = UserDialogs.Instance.Loading(message);
                loadingDialog.Show();
            }
            else loadingDialog.Title = message;
            if (increaseStack)
                loadingDialogStack++;
        }
        public static void HideMessage(bool force = false)
        {
            // The counter is decremented even when no dialog exists; because && binds tighter than
            // ||, force closes the dialog whatever the counter holds.
            loadingDialogStack--;

            if (loadingDialog != null && loadingDialogStack <= 0 || force)
            {
                // Exceptions from Hide or Dispose are swallowed here.
                try
                {
                    loadingDialog.Hide();
                    loadingDialog.Dispose();
                    loadingDialog = null;
                    loadingDialogStack = 0;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// A failed fetch is ignored: no theming is applied and the captured exception is
        /// discarded.
        /// </summary>
        public static async Task LoadBranchCustomizationAsync(int branchId)
        {
            var branchRepository = Bootstrapper.Container.Resolve<BranchRepository>();
            var result = await UIHelper.Execute("Loading Club", () => branchRepository.GetBranchAppInfo(new BranchRepository.GetBranchAppInfoRequest
            {
                Id = branchId
            }));

            if (result.Success)
            {
                SetBranchAppInfo(result.Result, null);
            }
        }

        public static Task ShowAlert(string message, string title = null, string okText = null)
        {
            return UserDialogs.Instance.AlertAsync(message, title, okText);
        }

        /// <summary>
        /// async void, so callers cannot await this or observe its exceptions.
        /// </summary>
        public static async void LaunchUrl(string url)
        {
            if (await Launcher.CanOpenAsync(url))
            {
                await Launcher.OpenAsync(url);
            }
            else
            {
                await ShowAlert($"Cannot open {url}", "Cannot open web page.");
            }
        }

        public static async void LaunchShare(string url)
        {
            // Drops the first 10 characters and parses the rest as a query string; a url shorter
            // than 10 characters throws ArgumentOutOfRangeException.
            var pq = HttpUtility.ParseQueryString(url.Substring(10));

            string title = pq["title"];
            string toshare = pq["url"];
            string text = pq["text"];


            await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest()
            {
                Text = text,
                Title = title,
                Uri = toshare
            });


        }
        public static async void AddCalendar(string url)
        {
            // The text after the first 18 characters must be Base64 of UTF-8 JSON for a
            // CalendarEntry.
            var urlbytes = Convert.FromBase64String(url.Substring(18));
            var json = Encoding.UTF8.GetString(urlbytes);

            var entry = JsonConvert.DeserializeObject<CalendarEntry>(json);
            var calendars = await Plugin.Calendars.CrossCalendars.Current.GetCalendarsAsync();
            // Uses the first calendar that allows editing events; if there is none, it creates one
            // named after the app, queries again, and gives up silently if there is still none.
            var calendar = calendars.Where(c => c.CanEditEvents).FirstOrDefault();
            if (calendar == null)
            {
                await Plugin.Calendars.CrossCalendars.Current.AddOrUpdateCalendarAsync(new Calendar()
                {
                    AccountName = AppInfo.Name

                });
                calendars = await Plugin.Calendars.CrossCalendars.Current.GetCalendarsAsync();
                calendar = calendars.Where(c => c.CanEditEvents).FirstOrDefault();
                if (calendar == null) return; // unable to create :(
            }


            // Add event
            var calendarevent = new CalendarEvent()
            {
                Name = entry.Name,
                Start = entry.StartDate,
                End = entry.EndDate,
                Reminders = new System.Collections.Generic.List<CalendarEventReminder>()
                {
                    new CalendarEventReminder()
                }
            };

            // Failures are reported only as a toast and are not rethrown.
            try
            {
                await Plugin.Calendars.CrossCalendars.Current.AddOrUpdateEventAsync(calendar, calendarevent);

                UserDialogs.Instance.Toast("Booking added to calendar.");
            }
            catch
            {
                UserDialogs.Instance.Toast("Failed to add booking to calendar.");
            }

        }

        /// <summary>
        /// A cached BranchAppInfo is reused without a network call; with no branch id the callback
        /// receives null, and if the fetch fails the callback is never invoked.
        /// </summary>
        public static async Task LoadBranchCustomizationAsync(BaseContentPage contentPage, Action<BranchAppInfo> callback)
        {
            if (GlobalSettings.BranchAppInfo != null)
            {
                SetBranchAppInfo(GlobalSettings.BranchAppInfo, callback);
                return;
            }

            var branchId = GlobalSettings.GetAppBranchId();

            if (branchId == null)
            {
                callback?.Invoke(null);
                return;
            }

            var branchRepository = Bootstrapper.Container.Resolve<BranchRepository>();
            var result = await UIHelper.Execute("Loading Club", () => branchRepository.GetBranchAppInfo(new BranchRepository.GetBranchAppInfoRequest
            {
                Id = branchId.Value
            }));

            if (result.Success)
            {
                SetBranchAppInfo(result.Result, callback);
            }
        }

        public static void SetBranchAppInfo(BranchAppInfo info, Action<BranchAppInfo> callback)
        {
            // Null info leaves settings and resources unchanged and skips the callback.
            if (info == null) return;

            GlobalSettings.BranchAppInfo = info;

            // BrandColor and AccentColor both come from the tint color.
            Application.Current.Resources["BrandColor"] =
               Color.FromHex(info.ExtWebTintBackColor);
            Application.Current.Resources["BackgroundColor"] =
                Color.FromHex(info.ExtWebBackgroundColor);
            Application.Current.Resources["AccentColor"] =
             Color.FromHex(info.ExtWebTintBackColor);
         
            Application.Current.Resources["BaseTextColor"] =
         Color.FromHex(info.ExtWebTextColor);

            callback?.Invoke(info);
        }


        public static async Task Execute(Func<Task> action)
        {
            await Execute(null, action);
        }

        /// <summary>
        /// Wraps the action as Execute&lt;bool&gt; returning true, so it gets retries and the
        /// dialog but drops the ExecuteResult.
        /// </summary>
        public static async Task Execute(string message, Func<Task> action)
        {
            await Execute<bool>(message, async () =>
            {
                await action();
                return true;
            });
        }

        public static async Task<ExecuteResult<TResult>> Execute<TResult>(Func<Task<TResult>> action)
        {
            return await Execute<TResult>(null, action);
        }

        public static async Task<ExecuteResult<TResult>> Execute<TResult>(string message, Func<Task<TResult>> action)
        {
            // The default text is used only when no dialog is open; inside a nested call a blank
            // message becomes the existing dialog's title.
            if (string.IsNullOrWhiteSpace(message) && loadingDialog == null) message = "Please wait";
            UIHelper.ShowMessage(message);
            // RetryAsync(3) allows up to four attempts; before each retry the title gains one dot
            // per retry number, e.g. "Loading Club.", "Loading Club..", "Loading Club...", without
            // raising the counter.
            var result = await Policy<TResult>
                .Handle<Exception>()
                .RetryAsync(3, (outcome, i) =>
                {
                    UIHelper.ShowMessage(message + new string('.', i), false);
                })
                .ExecuteAndCaptureAsync(() => action());

            // ExecuteAndCaptureAsync returns the final exception instead of throwing, and each
            // branch calls HideMessage once to balance the ShowMessage above.
            if (result.Outcome == OutcomeType.Successful)
            {
                UIHelper.HideMessage();
                return new ExecuteResult<TResult>()
                {
                    Result = result.Result,
                    Success = true
                };
            }
            else
            {
                UIHelper.HideMessage();
                return new ExecuteResult<TResult>()
                {
                    Result = default(TResult),
                    Success = false,
                    Exception = result.FinalException
                };
            }
        }
    }

    /// <summary>
    /// Success true carries the action's Result; false carries default(TResult) and the last
    /// exception after all retries.
    /// </summary>
    public class ExecuteResult<TResult>
    {
        public bool Success { get; set; }
        public TResult Result { get; set; }
        public Exception Exception { get; set; }
    }
}
