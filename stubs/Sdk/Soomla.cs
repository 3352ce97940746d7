// Stand-in for the Soomla Profile SDK (Twitter): keeps who is logged in and prints and keeps the posted statuses,
// and raises ProfileEvents in order: login started, profile updated, login finished; logout started, finished.
using System;
using System.Collections.Generic;

#pragma warning disable 0067 // failure events exist for the wrapper but are never raised here

namespace Soomla.Profile {

	public enum Provider { TWITTER }

	public enum SocialActionType { UPDATE_STATUS }

	public class UserProfile {
	}

	public static class ProfileEvents {

		public static event Action<Provider, string> OnLoginStarted;
		public static event Action<UserProfile, string> OnLoginFinished;
		public static event Action<Provider, string, string> OnLoginFailed;
		public static event Action<Provider> OnLogoutStarted;
		public static event Action<Provider> OnLogoutFinished;
		public static event Action<Provider, string> OnLogoutFailed;
		public static event Action<Provider, SocialActionType, string> OnSocialActionFinished;
		public static event Action<Provider, SocialActionType, string, string> OnSocialActionFailed;
		public static event Action<UserProfile> OnUserProfileUpdated;

		internal static void LoginStarted(Provider provider, string payload) { if (OnLoginStarted != null) OnLoginStarted(provider, payload); }
		internal static void LoginFinished(UserProfile profile, string payload) { if (OnLoginFinished != null) OnLoginFinished(profile, payload); }
		internal static void LogoutStarted(Provider provider) { if (OnLogoutStarted != null) OnLogoutStarted(provider); }
		internal static void LogoutFinished(Provider provider) { if (OnLogoutFinished != null) OnLogoutFinished(provider); }
		internal static void SocialActionFinished(Provider provider, SocialActionType action, string payload) { if (OnSocialActionFinished != null) OnSocialActionFinished(provider, action, payload); }
		internal static void UserProfileUpdated(UserProfile profile) { if (OnUserProfileUpdated != null) OnUserProfileUpdated(profile); }
	}

	public static class SoomlaProfile {

		static readonly HashSet<Provider> loggedIn = new HashSet<Provider>();

		// Every status posted through UpdateStatus, in order.
		public static readonly List<string> PostedStatuses = new List<string>();

		public static void Initialize() {
			UnityEngine.Debug.Log("Soomla Profile initialized");
		}

		public static bool IsLoggedIn(Provider provider) {
			return loggedIn.Contains(provider);
		}

		public static void Login(Provider provider) {
			ProfileEvents.LoginStarted(provider, string.Empty);
			loggedIn.Add(provider);
			UserProfile profile = new UserProfile();
			ProfileEvents.UserProfileUpdated(profile);
			ProfileEvents.LoginFinished(profile, string.Empty);
		}

		public static void Logout(Provider provider) {
			ProfileEvents.LogoutStarted(provider);
			loggedIn.Remove(provider);
			ProfileEvents.LogoutFinished(provider);
		}

		public static void UpdateStatus(Provider provider, string status, string payload) {
			PostedStatuses.Add(status);
			Console.WriteLine("Twitter status posted: " + status.Replace("\n", " "));
			ProfileEvents.SocialActionFinished(provider, SocialActionType.UPDATE_STATUS, payload);
		}
	}
}
