/*
 * Declares the success-callback signatures used by the cloud wrapper classes, grouped into one
 * holder class per service: user, clan, game, store and tribe. Each delegate receives one result
 * object already deserialized from the matching objects class, so the wrappers parse the JSON
 * reply before the caller's callback runs. Failures never use these types; the wrappers report
 * them through a separate ErrorDelegate passed in alongside the success callback.
 */
namespace TELVOVIO.ClanOfTheCloud
{
	/// <summary>
	/// Holds only nested delegate types and no members of its own; callers refer to them as
	/// CloudBuilder_UserDelegates.SuccessX, which keeps names such as SuccessKeyValueRead distinct
	/// from the game delegate of the same name.
	/// </summary>
	public class CloudBuilder_UserDelegates
	{
		/// <summary>
		/// Unlike the other user callbacks, this one takes a plain object, so the handler has to
		/// cast or inspect the batch result itself.
		/// </summary>
		public delegate void SuccessBatch(object _batchResult);
		
		public delegate void SuccessChangeEmail(CloudBuilder_UserObjects.ChangeEmailResult _changeEmailResult);
		
		public delegate void SuccessChangePassword(CloudBuilder_UserObjects.ChangePasswordResult _changePasswordResult);
		
		public delegate void SuccessGetGodchildren(CloudBuilder_UserObjects.GetGodchildrenResult _getGodchildrenResult);
		
		public delegate void SuccessGetGodfather(CloudBuilder_UserObjects.GetGodfatherResult _getGodfatherResult);
		
		public delegate void SuccessGetGodfatherCode(CloudBuilder_UserObjects.GetGodfatherCodeResult _getGodfatherCodeResult);
		
		public delegate void SuccessGetProperties(CloudBuilder_UserObjects.GetPropertiesResult _getPropertiesResult);
		
		public delegate void SuccessGetProperty(CloudBuilder_UserObjects.GetPropertyResult _getPropertyResult);
		
		public delegate void SuccessKeyValueRead(CloudBuilder_UserObjects.KeyValueReadResult _keyValueReadResult);
		
		public delegate void SuccessKeyValueWrite(CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult);
		
		public delegate void SuccessLink(CloudBuilder_UserObjects.LinkResult _linkResult);
		
		public delegate void SuccessLoginNetwork(CloudBuilder_UserObjects.LoginNetworkResult _loginNetworkResult);
		
		public delegate void SuccessLogout(CloudBuilder_UserObjects.LogoutResult _logoutResult);
		
		public delegate void SuccessMailPassword(CloudBuilder_UserObjects.MailPasswordResult _mailPasswordResult);
		
		public delegate void SuccessOutline(CloudBuilder_UserObjects.OutlineResult _outlineResult);
		
		public delegate void SuccessPublish(CloudBuilder_UserObjects.PublishResult _publishResult);
		
		public delegate void SuccessResumeSession(CloudBuilder_UserObjects.ResumeSessionResult _resumeSessionResult);
		
		public delegate void SuccessSetGodfather(CloudBuilder_UserObjects.SetGodfatherResult _setGodfatherResult);
		
		public delegate void SuccessSetProfile(CloudBuilder_UserObjects.SetProfileResult _setProfileResult);
		
		public delegate void SuccessSetProperty(CloudBuilder_UserObjects.SetPropertyResult _setPropertyResult);
		
		public delegate void SuccessTransaction(CloudBuilder_UserObjects.TransactionResult _transactionResult);
		
		public delegate void SuccessUnlink(CloudBuilder_UserObjects.UnlinkResult _unlinkResult);
		
		public delegate void SuccessUserExist(CloudBuilder_UserObjects.UserExistResult _userExistResult);
		
	}
	
	/// <summary>
	/// Callback types for the two calls in CloudBuilder_Clan, Ping and Setup.
	/// </summary>
	public class CloudBuilder_ClanDelegates
	{
		public delegate void SuccessPing(CloudBuilder_ClanObjects.PingResult _pingResult);

		public delegate void SuccessSetup(CloudBuilder_ClanObjects.SetupResult _setupResult);
		
	}
	
	/// <summary>
	/// Callback types for the CloudBuilder_Game calls; the score results reach these callbacks with
	/// profile data already merged into each score entry.
	/// </summary>
	public class CloudBuilder_GameDelegates
	{
		public delegate void SuccessBestHighScore(CloudBuilder_GameObjects.BestHighScoreResult _bestHighScoreResult);
		
		public delegate void SuccessCenteredScore(CloudBuilder_GameObjects.CenteredScoreResult _centeredScoreResult);
		
		/// <summary>
		/// Same name as the user-level delegate but bound to the game result type; only the
		/// enclosing class tells the two apart.
		/// </summary>
		public delegate void SuccessKeyValueRead(CloudBuilder_GameObjects.KeyValueReadResult keyValueReadResult);
		
		public delegate void SuccessScore(CloudBuilder_GameObjects.ScoreResult _scoreResult);
		
	}
	
	/// <summary>
	/// Callback types for CloudBuilder_Store, one for product lookup and one for purchase.
	/// </summary>
	public class CloudBuilder_StoreDelegates
	{
		public delegate void SuccessFetchProductInformation(CloudBuilder_StoreObjects.FetchProductInformationResult _fetchProductInformationResult);
		
		public delegate void SuccessLaunchPurchase(CloudBuilder_StoreObjects.LaunchPurchaseResult _launchPurchaseResult);
	}
	
	/// <summary>
	/// Callback type for CloudBuilder_Tribe.ListNetworkFriends.
	/// </summary>
	public class CloudBuilder_TribeDelegates
	{
		public delegate void SuccessListNetworkFriends(CloudBuilder_TribeObjects.ListNetworkFriendsResult _listNetworkFriendsResult);
	}
	
}
