// The boosters' part of the menu scene: the shop's booster grid with its hidden model item, which
// ShopActions copies once per booster of MenuParameters.boosterParams; a click on a copy calls
// ShopActions.OnBoosterClick with that copy, as the item's button was wired in the scene.
using TELVOVIO.Engine;
using UnityEngine;

namespace Player
{
	static partial class Scenes
	{
		static void AddBoosterShop(ShopActions shop)
		{
			GameObject panel = shop.gameObject;
			Set(shop, "m_boosterDescKey", "ShopBoosterDescription");
			Set(shop, "m_boosterGrid", Add<UIGrid>(panel, "Boosters"));
			ShopBooster item = Add(panel, "Booster", typeof(UIWidget), typeof(ShopBooster)).GetComponent<ShopBooster>();
			Set(item, "m_txtBoosterName", Label(item.gameObject, "Name"));
			Set(item, "m_countLabel", Label(item.gameObject, "Price"));
			Set(item, "m_tockenIcon", Add<UISprite>(item.gameObject, "TokenIcon"));
			Set(item, "m_pastille", Add<UISprite>(item.gameObject, "Icon"));
			Set(item, "m_textureCheck", Add(item.gameObject, "Check"));
			Set(item, "m_backgroundOrange", Add(item.gameObject, "Selected"));
			EventDelegate click = new EventDelegate(shop, "OnBoosterClick");
			click.parameters = new EventDelegate.Parameter[] { new EventDelegate.Parameter { obj = item.gameObject } };
			item.gameObject.AddComponent<UIButton>().onClick.Add(click);
			Set(shop, "m_boosterItem", item.gameObject);
		}

		// The packs panel of the PlayerResources view, which the popups of a round add too, stands at
		// the scene's root; its reward overlay goes to the HUD, whose buttons open the packs and the
		// crystal infos.
		static void AddPacks(PlayerResources resources)
		{
			PlayerResources view = ((GameObject)Resources.Load("PlayerResources")).GetComponent<PlayerResources>();
			GameObject purchases = (GameObject)Object.Instantiate(view.panelPopupPacks);
			purchases.name = "InAppPurchases";
			GameObject overlay = (GameObject)Object.Instantiate(view.buyingPackOverlay);
			overlay.name = "BuyingPackOverlay";
			overlay.transform.SetParent(resources.transform, false);
			Set(resources, "buyingPackOverlay", overlay);
			InAppPurchases packs = purchases.GetComponent<InAppPurchases>();
			EventDelegate.Add(resources.transform.Find("Booster/BoosterCollider").GetComponent<UIButton>().onClick, delegate { packs.AskForBoosterTokens(false); });
			EventDelegate.Add(resources.transform.Find("Energy/EnergyCollider").GetComponent<UIButton>().onClick, delegate { packs.AskForEnerdjinnsBonus(false); });
			EventDelegate.Add(resources.transform.Find("Crystal/CrystalCollider").GetComponent<UIButton>().onClick, resources.OpenCrystalInfos);
		}

		// The round's booster bar copies a hidden item of the scene (the BoosterUI view, kept under
		// the Game Manager so that paths in the bar find the copies): its shop
		// button opens the purchase popup, and a purchase or a close calls the Game Manager with
		// the item's booster type.
		static void AddInGameBoosters(GameManager manager)
		{
			AHBoosterListUI list = GameObject.Find("BoosterListUI").GetComponent<AHBoosterListUI>();
			GameObject item = (GameObject)Object.Instantiate(Resources.Load("Game/BoosterUI"));
			item.name = "BoosterUI";
			item.transform.SetParent(manager.transform, false);
			item.SetActive(false);
			AHBoosterUI ui = item.GetComponent<AHBoosterUI>();
			ui.m_onBuyBooster = new EventDelegate(manager, "OnAchatBooster");
			ui.m_onBuyBooster.parameters = new EventDelegate.Parameter[] { new EventDelegate.Parameter { obj = ui, field = "boosterType" } };
			ui.m_onBoosterPopupClose = new EventDelegate(manager, "OnBoosterPopupClose");
			Set(list, "BoosterUIPrefab", item);
		}
	}
}
