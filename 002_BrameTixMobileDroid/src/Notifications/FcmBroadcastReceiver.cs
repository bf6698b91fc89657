/*
 * Receives Firebase Cloud Messaging callbacks: new tokens are registered with the backend through
 * SNSUtils, and data messages are turned into local notifications.
 */
using Android.App;
using Android.Util;
using BrameTix.Mobile.Notifications;
using Firebase.Messaging;
using Newtonsoft.Json;

namespace BrameTix.Mobile.Droid.Notifications
{
    [Service(Exported = true)]
    [IntentFilter(new string[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new string[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FcmBroadcastReceiver : FirebaseMessagingService
    {
        private const string TAG = "FcmBroadcastReceiverService";

        public override void OnNewToken(string refreshedToken)
        {
            base.OnNewToken(refreshedToken);

            Log.Debug(TAG, "Refreshed token: " + refreshedToken);

            SendRegistrationToServer(refreshedToken);
        }

        void SendRegistrationToServer(string token)
        {
            // Tags the token with the Android platform value.
            SNSUtils.RegisterDevice(SNSUtils.Platform.Android, token);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.Info("Notification", "notification received = " + message.From + " - Contains cm_data key " + message.Data.ContainsKey("cm_data").ToString());

            // The payload is expected under the "cm_data" key; the log line above records whether
            // that key is present before this lookup.
            var notificationString = message.Data["cm_data"];
            Log.Info("Notification", $"notification received = {message.From} - { notificationString}");

            var notification = JsonConvert.DeserializeObject<BrameTix.Interfaces.Models.Message.Notification>(notificationString);

            // The raw JSON is passed along too, so the tapped notification can hand it to
            // MainActivity unparsed.
            AndroidUtils.ShowNotification(this, notification, notificationString);
        }
    }

}
