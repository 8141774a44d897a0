/*
 * Displays one slot of a multiplier track. SetBG shows one of three backgrounds and tints the
 * labels, while SetGameNumber and SetReward fill the title and reward text in bold markup.
 */
using System;
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class MultiplierSlot :MonoBehaviour
	{
		public UILabel slotTitle;
		
		public UILabel slotReward;

		public GameObject slotBGNormal;
		public GameObject slotBGEnabled;
		public GameObject slotBGDone;

		public bool isMaxSlot = false;



		private void DeactivateAllBG()
		{
			slotBGNormal.SetActive(false);
			slotBGEnabled.SetActive(false);
			slotBGDone.SetActive(false);
		}

		public void SetBG(SlotBG bg)
		{
			// All backgrounds are switched off first so only the one chosen below stays visible.
			DeactivateAllBG ();
			switch (bg)
			{
				case SlotBG.inactive:
					slotBGNormal.SetActive(true);
					if (slotTitle != null)
						slotTitle.color = Color.gray;
					slotReward.color = Color.gray;
						break;
				case SlotBG.active:
					slotBGEnabled.SetActive(true);
					if (slotTitle != null)
						slotTitle.color = Color.white;
					slotReward.color = Color.white;
						break;
				case SlotBG.done:
					slotBGDone.SetActive(true);
					if (slotTitle != null)
						slotTitle.color = Color.white;
					slotReward.color = Color.white;
						break;
			}

			// A max slot keeps white labels even when inactive, overriding the gray set above.
			if (isMaxSlot)
			{
				if (slotTitle != null)
					slotTitle.color = Color.white;
				slotReward.color = Color.white;
			}
		}

		public void SetGameNumber (int gameNumber)
		{
			if (this.slotTitle != null)
			{
				string localizedNumber;
				// The shown number is gameNumber + 1, so 0 shows "1" with the singular key and 1
				// shows "2" with the plural key.
				if (gameNumber > 0)
					localizedNumber = LocalizationManager.Get("MultiplierGames");
				else
					localizedNumber = LocalizationManager.Get("MultiplierGame");
				localizedNumber = localizedNumber.ToUpper();

				this.slotTitle.text = string.Format("[b]" + localizedNumber + "[/b]", gameNumber + 1);
			}
		}
		public void SetReward (string reward)
		{
			this.slotReward.text = "[b]" + reward + "[/b]";
		}
	}
}
