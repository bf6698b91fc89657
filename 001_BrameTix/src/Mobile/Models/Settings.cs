/*
 * Persists the session id, user id, SNS endpoint and a JSON list of registrations in the
 * Plugin.Settings store. RegistrationList is read from that JSON once and cached. Add, remove and
 * member update change the cached collection, then write the whole list back as JSON. Add and
 * remove also push the list to SNSUtils without awaiting it.
 */
using BrameTix.Interfaces.Models.App;
using BrameTix.Interfaces.Models.Branch;
using BrameTix.Interfaces.Models.Member;
using BrameTix.Interfaces.Models.Security;
using BrameTix.Mobile.Notifications;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BrameTix.Mobile.Models
{
	/// <summary>
	/// This is the Settings static class that can be used in your Core solution or in any
	/// of your client applications. All settings are laid out the same exact way with getters
	/// and setters.
	/// </summary>
	public static class Settings
	{
		private static ISettings AppSettings => CrossSettings.Current;

		#region Setting Constants

		private const string SessionIdKey = "SessionId_key";

		private static readonly string SessionIdDefault = string.Empty;

		public static string SessionId
		{
			get => AppSettings.GetValueOrDefault(SessionIdKey, SessionIdDefault);
			set => AppSettings.AddOrUpdateValue(SessionIdKey, value);
		}



		private const string UserIdKey = "UserId_key";

		private static readonly string UserIdDefault = string.Empty;

		public static string UserId
		{
			get => AppSettings.GetValueOrDefault(UserIdKey, UserIdDefault);
			set => AppSettings.AddOrUpdateValue(UserIdKey, value);
		}

		private const string SnsEndpointArnKey = "SnsEndpointArn_key";

		private static readonly string SnsEndpointArnDefault = string.Empty;

		public static string SnsEndpointArn
		{
			get => AppSettings.GetValueOrDefault(SnsEndpointArnKey, SnsEndpointArnDefault);
			set => AppSettings.AddOrUpdateValue(SnsEndpointArnKey, value);
		}

		#endregion

		/// <summary>
		/// New entries go first. A registration whose Key is already listed is not inserted again,
		/// yet the list is still saved and sent to SNS.
		/// </summary>
		public static Registration AddRegistration(string environment, Branch branch, User user, Member member = null)
		{
			var registrationList = RegistrationList;
			var registration = new Registration { Environment = environment, Branch = branch, User = user, Member = member };


			if (registrationList.All(r => r.Key != registration.Key))
			{
				registrationList.Insert(0, registration);
			}

			Registrations = JsonConvert.SerializeObject(registrationList);
			UpdateSnsRegistration();
			return registration;
		}

		/// <summary>
		/// An unknown key returns early, without saving or updating SNS.
		/// </summary>
		public static void RemoveRegistration(string key)
		{
			var registrationList = RegistrationList;
			var registration = registrationList.FirstOrDefault(r => r.Key == key);
			if (registration == null) return;

			registrationList.Remove(registration);
			Registrations = JsonConvert.SerializeObject(registrationList);
			UpdateSnsRegistration();
		}

		/// <summary>
		/// Being async void, callers carry on before SetRegistrationData finishes and cannot catch
		/// what it throws.
		/// </summary>
		private static async void UpdateSnsRegistration()
		{
			await SNSUtils.SetRegistrationData(RegistrationList);
		}

		private static ObservableCollection<Registration> _registrationList;

		/// <summary>
		/// The first read deserializes the stored JSON, or starts empty when nothing is stored.
		/// Later reads return the same cached collection.
		/// </summary>
		public static ObservableCollection<Registration> RegistrationList
		{
			get
			{
				if (_registrationList == null)
				{
					_registrationList = string.IsNullOrWhiteSpace(Registrations)
						? new ObservableCollection<Registration>()
						: new ObservableCollection<Registration>(
							JsonConvert.DeserializeObject<List<Registration>>(Registrations));
				}

				return _registrationList;
			}
		}


		private const string RegistrationsKey = "Registrations_key";
		/// <summary>
		/// A null default makes a fresh install read as having no registrations.
		/// </summary>
		private static readonly string RegistrationsKeyDefault = null;

		private static string Registrations
		{
			get => AppSettings.GetValueOrDefault(RegistrationsKey, RegistrationsKeyDefault);
			set => AppSettings.AddOrUpdateValue(RegistrationsKey, value);
		}

		/// <summary>
		/// Only the session id is cleared; user id and registrations stay.
		/// </summary>
		public static void ResetSecurity()
		{
			SessionId = "";
		}

		/// <summary>
		/// Matches by Key and sets Member on the cached entry, then saves. Unlike add and remove,
		/// it does not update SNS. An unmatched registration changes nothing.
		/// </summary>
		public static void UpdateMemberRegistration(Registration registration, Member member)
		{
			var registrationList = RegistrationList;
			var registrationToUpdate = registrationList.FirstOrDefault(r => r.Key == registration.Key);
			if (registrationToUpdate == null) return;

			registrationToUpdate.Member = member;
			Registrations = JsonConvert.SerializeObject(registrationList);
		}
	}
}
