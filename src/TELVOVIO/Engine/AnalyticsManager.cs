/*
 * Forwards screens, events, timings and purchase transactions to the GoogleAnalyticsV4.instance
 * singleton. Each method turns its game values into the category, action, label and numeric value
 * of a call, and none of them reads or writes state between calls.
 */
using UnityEngine;
using TELVOVIO.Engine;

namespace TELVOVIO.Engine{
	[ManagerAttribute]
	public class AnalyticsManager : Singleton<AnalyticsManager> {
        private string acquisitionChannel = string.Empty; //Campaign source
        private string mediaSource = string.Empty; //UA Campaign name 

		public void OpenPageEvents(string pageName)
		{
			GoogleAnalyticsV4.instance.LogScreen(pageName);
		}

		public void BuyBoostersTokens(Pack pack, bool proposed = false)
		{
            // The transaction ID, store and currency come from the pack's purchase validation, so
            // launchPurchaseResult and its validation must already be set when this is called.
            string transactionId = (string)pack.launchPurchaseResult.validation.purchase.storeTransactionId;
			string affiliation = (string)pack.launchPurchaseResult.validation.purchase.store;

            //Revenue
            double net = pack.GetProduct().price * 0.7f;
            double revenue = pack.GetProduct().price * 0.3f;
			// A price of 10 gives a net of 7 and a revenue of 3, passed as the third and fourth
			// arguments, with 0 as the fifth.
			GoogleAnalyticsV4.instance.LogTransaction(transactionId, affiliation, net, revenue, 0.0f, (string)pack.launchPurchaseResult.validation.purchase.currency);
		}
		
		public void BuyEnerdjinns(Pack pack, bool proposed = false)
		{
            // This uses the same split and the same fields as BuyBoostersTokens.
            string transactionId = (string)pack.launchPurchaseResult.validation.purchase.storeTransactionId;
            string affiliation = (string)pack.launchPurchaseResult.validation.purchase.store;

            //Revenue
            double net = pack.GetProduct().price * 0.7f;
            double revenue = pack.GetProduct().price * 0.3f;
			GoogleAnalyticsV4.instance.LogTransaction(transactionId, affiliation, net, revenue, 0.0f, (string)pack.launchPurchaseResult.validation.purchase.currency);
		}

		public void GameLaunched(string game) {
		}

		public void SettingsChanged(string option, bool enable) {
			// The bool becomes the event value: true sends 1 and false sends 0.
			GoogleAnalyticsV4.instance.LogEvent("setting", option, "change", enable ? 1 : 0);
		}

		public void GameStart(int nbClicks, float timeCount){
			GoogleAnalyticsV4.instance.LogEvent("gameStart", "nbClicks", string.Empty, nbClicks);
			// The cast truncates toward zero, so a timeCount of 2.9 is logged as 2.
			GoogleAnalyticsV4.instance.LogTiming("gameStart", (long)(timeCount), string.Empty, string.Empty);
		}

		public void CrystalsMultiplier(float multiplier, int crystalsWon){
			// The multiplier travels as the label text, so 1.5 becomes "1.5", while the crystals
			// won are sent as the value.
			GoogleAnalyticsV4.instance.LogEvent("crystals mulitplier", string.Empty, multiplier.ToString(), crystalsWon);
		}

		public void DoubleCrystals(int crystalsWon){
			GoogleAnalyticsV4.instance.LogEvent("double crystals", string.Empty, string.Empty, crystalsWon);
		}

		public void BoosterUsed(string booster, int tokensSpent, string when){
			GoogleAnalyticsV4.instance.LogEvent("booster", when, booster, tokensSpent);
		}
		
		public void SendScore(int score, int dorrolixCrystals, int gameTime, int totalCrystals, int totalGameNumber){
			// The game length is sent as one timing, followed by three events under the action
			// "send", one each for the score, the crystals and the total crystals.
			GoogleAnalyticsV4.instance.LogTiming("game", (long)(gameTime), string.Empty, string.Empty);

			GoogleAnalyticsV4.instance.LogEvent("send score", "send", "score", score);
			GoogleAnalyticsV4.instance.LogEvent("send crystal", "send", "crystal", dorrolixCrystals);
			GoogleAnalyticsV4.instance.LogEvent("send total crystal", "send", "totalCrystal", totalCrystals);
		}

        // AppsFlyer Native request
        public void SendAppsFlyerAttribution(string jsonData)
        {
        }
        
        private void SendCampaignInfos()
        {
        }
    }
}
