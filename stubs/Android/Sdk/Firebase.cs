// Stand-in for Firebase Cloud Messaging's Android client: the app's messaging service, which the
// phone (Android.Device.NewPushToken / ReceivePush) calls as FCM does, and the message it receives.
using System.Collections.Generic;

namespace Firebase.Messaging
{
	public class FirebaseMessagingService : Android.App.Service
	{
		public virtual void OnNewToken(string token)
		{
		}

		public virtual void OnMessageReceived(RemoteMessage message)
		{
		}
	}

	public class RemoteMessage
	{
		public RemoteMessage(string from, IDictionary<string, string> data)
		{
			From = from;
			Data = data;
		}

		public string From { get; }

		public IDictionary<string, string> Data { get; }
	}
}
