/*
 * Schedules or cancels one local notification telling the player that enerdjinns have regenerated
 * to their maximum. LocalNotificationsManager works out the delay from the account's last
 * enerdjinn update, the regen wait and the number of missing enerdjinns. LocalNotifications passes
 * the call on to the Android layer, converting seconds to milliseconds. Every call uses the
 * EnerdjinnsRegenMax string as the notification id, so a new schedule replaces the old one.
 */
using System;
using TELVOVIO.Engine;

namespace TELVOVIO.Engine
{
	public class LocalNotifications
	{
		public static void ScheduleNotif(string a_id, string a_title, string a_text, int a_secondDelay)
		{
            LocalNotificationAndroid.ScheduleNotif(a_id, a_title, a_text, a_secondDelay * 1000);
        }

        public static void CancelNotif(string a_id)
        {
            LocalNotificationAndroid.Cancel(a_id);
        }
    }
}

[TELVOVIO.Manager]
public class LocalNotificationsManager : TELVOVIO.Engine.Singleton<LocalNotificationsManager> {
	[Serializable]
	public class LocalizationKeys {
		[TELVOVIO.LocalizationKey]
		public string NotifEnerdjinnsMaxTitle = "NotifEnerdjinnsMaxTitle";
		[TELVOVIO.LocalizationKey]
		public string NotifEnerdjinnsMaxBody = "NotifEnerdjinnsMaxBody";
	}

	public LocalizationKeys localizationKeys = new LocalizationKeys();
	public string EnerdjinnsRegenMax = "EnerdjinnsRegenMax";
	public void ScheduleEnerdjinnsRegenNotification()
	{
		if(AccountManager.Instance == null || AccountManager.Instance.userAccount == null) {
			return;
		}
		DateTime currentTime = TELVOVIO.ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime(AccountManager.Instance.userAccount.lastEnerdjinnsUpdate);
		TimeSpan enerdjinnsRegenTimeSpan = new TimeSpan (0, (int)AccountManager.Instance.enerdjinnsRegenWaitMinutes, 0); 
		TimeSpan timeBoundaryMax = currentTime + enerdjinnsRegenTimeSpan - DateTime.UtcNow;
		int missingEnerdjinns = (int)AccountManager.Instance.enerdjinnsMaxNumber - (int)AccountManager.Instance.userAccount.enerdjinns;
		// The current unit finishes after timeBoundaryMax, and each further missing unit takes one
		// full wait. Example: wait 5 min, max 10, held 7, last update 2 min ago: 300*2 + 180 = 780
		// s.
		int secToRegenMax = (int)AccountManager.Instance.enerdjinnsRegenWaitMinutes * 60 * (missingEnerdjinns - 1) + (int)Math.Floor(timeBoundaryMax.TotalSeconds);
		// A negative or tiny value means the maximum is already reached or overdue, so nothing is
		// scheduled.
		if (secToRegenMax > 1 && missingEnerdjinns > 0) {
            LocalNotifications.CancelNotif(EnerdjinnsRegenMax);
            // Cancelling first keeps a single pending notification under this id; the extra 10 s
            // makes it fire just after the regen moment.
            LocalNotifications.ScheduleNotif (EnerdjinnsRegenMax, LocalizationManager.Get (localizationKeys.NotifEnerdjinnsMaxTitle), LocalizationManager.Get (localizationKeys.NotifEnerdjinnsMaxBody), secToRegenMax + 10);
		}
	}
	public void CancelEnerdjinnsRegenNotification() {
        LocalNotifications.CancelNotif(EnerdjinnsRegenMax);
    }
}
