// The profile's wiring in the menu scene: what its inputs and buttons call, the login days, the
// godfather code form, the Facebook buttons and the avatar chooser with its preloader.
using TELVOVIO.Engine;
using UnityEngine;

namespace Player
{
	static partial class Scenes
	{
		/// <summary>
		/// Runs last in BuildProfile: it reads the labels, tabs, panels and the Facebook and
		/// godfather objects that BuildProfile has stored in the profile's fields, and it sets
		/// txtLoginDays after BuildProfile has cleared it.
		/// </summary>
		static void AddProfile(Profile profile)
		{
			foreach (UILabel label in new UILabel[] { profile.ProfileName, profile.ProfileEmail, profile.ProfilePassword })
			{
				// A copy is made in each pass, so each submit handler passes its own label.
				UILabel field = label;
				// Each label is the child Label of an input object built by BuildProfile, so
				// GetComponentInParent finds that input; submitting Tab1/Email, for example, calls
				// OnSubmitLabel with the ProfileEmail label.
				EventDelegate.Add(field.GetComponentInParent<UIInput>().onSubmit, delegate { profile.OnSubmitLabel(field); });
			}
			Set(profile, "txtLoginDays", Label(profile.tabObjects[0], "LoginDays"));
			Label(profile.emailBadFormat.gameObject, "Message").gameObject.AddComponent<UILocalize>().key = "EmailBadFormat";
			GameObject godfatherForm = profile.godfatherPanel.gameObject;
			Button(godfatherForm, "ValidButton", "OK", profile.ValidSetGodfather);
			Button(godfatherForm, "CancelButton", "Cancel", profile.CancelSetGodfather);
			// BuildProfile makes these three buttons as bare objects, so their UIButton is added
			// here.
			EventDelegate.Add(profile.facebookAccountLinkItems.linkFacebookButton.AddComponent<UIButton>().onClick, delegate { profile.FacebookLink(); });
			EventDelegate.Add(profile.facebookAccountLinkItems.unlinkFacebookButton.AddComponent<UIButton>().onClick, delegate { profile.FacebookUnlink(); });
			EventDelegate.Add(profile.godfatherCodeItems.shareGodfatherCodeFacebookButton.AddComponent<UIButton>().onClick, profile.FacebookPublishGodfatherCode);
			EventDelegate.Add(profile.avatar.GetComponent<UIButton>().onClick, profile.ChangeAvatar);

			// The avatar chooser: a page of the server's avatars, one item each, and its preloader.
			AvatarChooseLoading loading = profile.gameObject.AddComponent<AvatarChooseLoading>();
			Null(loading, "check");
			Set(loading, "pictureLoader", profile.gameObject.AddComponent<PictureLoader>());
			// This reads the loader set on the line above, so the two lines must keep this order.
			EventDelegate.Add(loading.pictureLoader.onLoadComplete, loading.OnImageLoaded);
			GameObject panel = profile.avatarChoosePanel.gameObject;
			AvatarChoose choose = panel.AddComponent<AvatarChoose>();
			Set(choose, "profile", profile);
			Null(choose, "selectedImage", "scrollbar", "scrollCarret");
			Set(choose, "scrollView", Add(panel, "ScrollView", typeof(UIPanel), typeof(UIGrid)));
			Set(choose, "lblAucuneImage", Label(panel, "NoImage", "No avatar").gameObject);
			Set(choose, "btnValidate", Button(panel, "ValidButton", "OK", choose.OnChooseAvatar));
			Button(panel, "CloseButton", "Close", choose.Close);
			// The model item stays a child of the hidden panel and goes to prefabItemList at the
			// end; its click passes the item to OnClickImage.
			GameObject item = Add(panel, "Item", typeof(UIWidget), typeof(UIButton));
			EventDelegate.Add(item.GetComponent<UIButton>().onClick, ItemCall(choose, "OnClickImage", item));
			// It starts hidden, so no item shows as chosen.
			Add<UISprite>(item, "Selected").enabled = false;
			PictureLoader loader = Add(item, "Picture", typeof(UITexture), typeof(PictureLoader)).GetComponent<PictureLoader>();
			Set(loader, "textureWidget", loader.GetComponent<UITexture>());
			EventDelegate.Add(loader.onLoadComplete, ItemCall(choose, "OnPictureLoaded", item));
			EventDelegate.Add(loader.onLoadFailed, ItemCall(choose, "OnPictureFailed", item));
			Add<TweenRotation>(item, "Loading");
			Set(choose, "prefabItemList", item);
		}

		// A call of the target's method with the item as its argument, kept in the item's copies.
		static EventDelegate ItemCall(MonoBehaviour target, string method, GameObject item)
		{
			// This is the same one-parameter form as the shop's booster click: obj holds the item.
			EventDelegate call = new EventDelegate(target, method);
			call.parameters = new EventDelegate.Parameter[] { new EventDelegate.Parameter { obj = item } };
			return call;
		}
	}
}
