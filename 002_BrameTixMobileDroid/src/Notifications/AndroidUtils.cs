/*
 * Sets up the notification channel and posts push messages as notifications that reopen
 * MainActivity with the message JSON in their extras. InitChannel must run before ShowNotification
 * on Android 8.0 and later, because notifications there are posted to the channel it creates, both
 * using the CHANNEL_ID field.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace BrameTix.Mobile.Droid.Notifications
{
    public class AndroidUtils
    {
        private static string CHANNEL_ID = "default";

        public static void InitChannel(Context context)
        {
            // Channels exist only from API 26 (O), so below that there is nothing to create.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return;

            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;

            var channel = new NotificationChannel(CHANNEL_ID, "BrameTix", NotificationImportance.Default)
            {
                Description = "BrameTix Notifications"
            };
            
            notificationManager?.CreateNotificationChannel(channel);
        }

        public static void ShowNotification(Context context, BrameTix.Interfaces.Models.Message.Notification notification, string notificationJson)
        {
            var b = new Bundle();
            // With null JSON the intent carries an empty bundle, so MainActivity gets no
            // "Notification" extra.
            if (notificationJson != null)
            {
                b.PutString("Notification", notificationJson);
            }

            var mainActivityIntent = new Intent(context, typeof(MainActivity));
            // ClearTop finishes any activities above an existing MainActivity in the task instead
            // of stacking a new copy on top.
            mainActivityIntent.AddFlags(ActivityFlags.ClearTop);
            mainActivityIntent.PutExtras(b);

            // From API 31 a PendingIntent must state its mutability, so Immutable is added there.
            // The message id is the request code, so each message's notification keeps its own
            // extras instead of getting back an earlier one's intent.
            var pendingMainActivityIntent = PendingIntent.GetActivity(context, notification.MessageId, mainActivityIntent,
                 Build.VERSION.SdkInt >= BuildVersionCodes.S
                    ? PendingIntentFlags.Immutable | PendingIntentFlags.OneShot
                    : PendingIntentFlags.OneShot);

            // Only API 26 and later accept a channel id in the builder; older versions use the
            // plain constructor.
            var notificationBuilder = (Build.VERSION.SdkInt >= BuildVersionCodes.O
                        ? new Notification.Builder(context, CHANNEL_ID)
                        : new Notification.Builder(context))
                    .SetContentTitle(notification.Subject)
                    .SetContentText(notification.Message)
                    .SetSmallIcon(Resource.Drawable.ic_stat_ic_notification)
                    .SetCategory("msg")
                    .SetAutoCancel(true)
                    .SetColorized(true)
                    .SetColor(Resource.Color.colorPrimaryDark)
                    .SetContentIntent(pendingMainActivityIntent);

            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
            // The message id is also the notification id, so a later notification with the same id
            // replaces the earlier one rather than adding another.
            notificationManager?.Notify(notification.MessageId, notificationBuilder.Build());
        }
    }
}
