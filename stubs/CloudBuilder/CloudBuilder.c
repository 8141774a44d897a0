/*
 * Stand-in for the native CloudBuilder library that the wrappers in src/CloudBuilderUnity call
 * by DllImport("CloudBuilder"). Each export forwards its name and arguments, widened to intptr_t
 * (strings and callbacks as pointers), to the managed server stand-in (CloudBuilderServer.cs),
 * which hands its forward function over by CloudBuilderStub_SetForward. The exports are one line
 * each, written from the DllImport signatures of the wrappers.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

typedef intptr_t (*forward_fn)(const char* name, int argc, const intptr_t* args);

static forward_fn fwd;

/* Register_* calls made before the server started are kept and replayed when it starts. */
static struct { const char* name; intptr_t callback; } early[128];
static int earlyCount;

EXPORT void CloudBuilderStub_SetForward(forward_fn f)
{
	int i;
	fwd = f;
	for (i = 0; i < earlyCount; i++)
		fwd(early[i].name, 1, &early[i].callback);
	earlyCount = 0;
}

static intptr_t call(const char* name, int argc, const intptr_t* args)
{
	if (fwd)
		return fwd(name, argc, args);
	if (strncmp(name, "Register_", 9) == 0 && earlyCount < 128)
	{
		early[earlyCount].name = name;
		early[earlyCount].callback = args[0];
		earlyCount++;
	}
	else
		fprintf(stderr, "CloudBuilder: %s called before the server stand-in started\n", name);
	return 0;
}

EXPORT void CClan_ProcessIdleTasks(void) { call("CClan_ProcessIdleTasks", 0, 0); }
EXPORT void CClan_Setup(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CClan_Setup", 1, a); }
EXPORT void CClan_Suspend(void) { call("CClan_Suspend", 0, 0); }
EXPORT void CClan_Resume(void) { call("CClan_Resume", 0, 0); }
EXPORT int CClan_isSetup(void) { return (int)call("CClan_isSetup", 0, 0); }
EXPORT int CClan_isUserLogged(void) { return (int)call("CClan_isUserLogged", 0, 0); }
EXPORT void CClan_Terminate(void) { call("CClan_Terminate", 0, 0); }
EXPORT void CClan_Ping(void) { call("CClan_Ping", 0, 0); }
EXPORT void Register_CClan_SetupDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CClan_SetupDone", 1, a); }
EXPORT void Register_CClan_PingDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CClan_PingDone", 1, a); }
EXPORT void CGame_Score(long long a0, const char* a1, const char* a2, const char* a3, int a4, const char* a5) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2, (intptr_t)a3, (intptr_t)a4, (intptr_t)a5 }; call("CGame_Score", 6, a); }
EXPORT void CGame_GetRank(long long a0, const char* a1, const char* a2) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2 }; call("CGame_GetRank", 3, a); }
EXPORT void CGame_BestHighScore(int a0, int a1, const char* a2, const char* a3) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2, (intptr_t)a3 }; call("CGame_BestHighScore", 4, a); }
EXPORT void CGame_CenteredScore(int a0, const char* a1, const char* a2) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2 }; call("CGame_CenteredScore", 3, a); }
EXPORT void CGame_UserBestScores(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CGame_UserBestScores", 1, a); }
EXPORT void CGame_KeyValueRead(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CGame_KeyValueRead", 1, a); }
EXPORT void CGame_BinaryRead(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CGame_BinaryRead", 1, a); }
EXPORT void CGame_Batch(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CGame_Batch", 2, a); }
EXPORT void Register_CGame_ScoreDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CGame_ScoreDone", 1, a); }
EXPORT void Register_CGame_GetRankDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CGame_GetRankDone", 1, a); }
EXPORT void Register_CGame_BestHighScoreDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CGame_BestHighScoreDone", 1, a); }
EXPORT void Register_CGame_CenteredScoreDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CGame_CenteredScoreDone", 1, a); }
EXPORT void Register_CGame_UserBestScoresDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CGame_UserBestScoresDone", 1, a); }
EXPORT void Register_CGame_KeyValueReadDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CGame_KeyValueReadDone", 1, a); }
EXPORT void Register_CGame_BinaryReadDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CGame_BinaryReadDone", 1, a); }
EXPORT void Register_CGame_BatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CGame_BatchDone", 1, a); }
EXPORT void* CMatch_GetGamerId(void* a0) { intptr_t a[] = { (intptr_t)a0 }; return (void*)call("CMatch_GetGamerId", 1, a); }
EXPORT void* CMatch_GetLastEventId(void* a0) { intptr_t a[] = { (intptr_t)a0 }; return (void*)call("CMatch_GetLastEventId", 1, a); }
EXPORT void* CMatch_GetMatchId(void* a0) { intptr_t a[] = { (intptr_t)a0 }; return (void*)call("CMatch_GetMatchId", 1, a); }
EXPORT void* CMatch_GetPlayers(void* a0) { intptr_t a[] = { (intptr_t)a0 }; return (void*)call("CMatch_GetPlayers", 1, a); }
EXPORT int CMatch_GetStatus(void* a0) { intptr_t a[] = { (intptr_t)a0 }; return (int)call("CMatch_GetStatus", 1, a); }
EXPORT int CMatch_IsCreator(void* a0) { intptr_t a[] = { (intptr_t)a0 }; return (int)call("CMatch_IsCreator", 1, a); }
EXPORT void CMatch_PostMove(const char* a0, const char* a1, const char* a2, void* a3) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2, (intptr_t)a3 }; call("CMatch_PostMove", 4, a); }
EXPORT void CMatch_DrawFromShoe(int a0, const char* a1, void* a2) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2 }; call("CMatch_DrawFromShoe", 3, a); }
EXPORT void CMatch_Leave(const char* a0, void* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CMatch_Leave", 2, a); }
EXPORT void CMatch_Finish(const char* a0, void* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CMatch_Finish", 2, a); }
EXPORT void CMatch_DestroyMatch(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatch_DestroyMatch", 1, a); }
EXPORT void Register_CMatch_PostMoveDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatch_PostMoveDone", 1, a); }
EXPORT void Register_CMatch_DrawFromShoeDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatch_DrawFromShoeDone", 1, a); }
EXPORT void Register_CMatch_LeaveDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatch_LeaveDone", 1, a); }
EXPORT void Register_CMatch_FinishDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatch_FinishDone", 1, a); }
EXPORT void CMatchManager_HLCreateMatch(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_HLCreateMatch", 1, a); }
EXPORT void CMatchManager_HLJoinMatch(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_HLJoinMatch", 1, a); }
EXPORT void CMatchManager_HLRestoreMatch(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_HLRestoreMatch", 1, a); }
EXPORT void CMatchManager_CreateMatch(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_CreateMatch", 1, a); }
EXPORT void CMatchManager_ListMatches(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_ListMatches", 1, a); }
EXPORT void CMatchManager_FetchMatch(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_FetchMatch", 1, a); }
EXPORT void CMatchManager_JoinMatch(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_JoinMatch", 1, a); }
EXPORT void CMatchManager_InvitePlayer(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_InvitePlayer", 1, a); }
EXPORT void CMatchManager_DismissInvitation(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_DismissInvitation", 1, a); }
EXPORT void CMatchManager_PostMove(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_PostMove", 1, a); }
EXPORT void CMatchManager_DrawFromShoe(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_DrawFromShoe", 1, a); }
EXPORT void CMatchManager_LeaveMatch(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_LeaveMatch", 1, a); }
EXPORT void CMatchManager_FinishMatch(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_FinishMatch", 1, a); }
EXPORT void CMatchManager_DeleteMatch(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CMatchManager_DeleteMatch", 1, a); }
EXPORT void Register_CMatchManager_HLCreateMatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_HLCreateMatchDone", 1, a); }
EXPORT void Register_CMatchManager_HLJoinMatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_HLJoinMatchDone", 1, a); }
EXPORT void Register_CMatchManager_HLRestoreMatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_HLRestoreMatchDone", 1, a); }
EXPORT void Register_CMatchManager_CreateMatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_CreateMatchDone", 1, a); }
EXPORT void Register_CMatchManager_ListMatchesDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_ListMatchesDone", 1, a); }
EXPORT void Register_CMatchManager_FetchMatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_FetchMatchDone", 1, a); }
EXPORT void Register_CMatchManager_JoinMatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_JoinMatchDone", 1, a); }
EXPORT void Register_CMatchManager_InvitePlayerDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_InvitePlayerDone", 1, a); }
EXPORT void Register_CMatchManager_DismissInvitationDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_DismissInvitationDone", 1, a); }
EXPORT void Register_CMatchManager_PostMoveDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_PostMoveDone", 1, a); }
EXPORT void Register_CMatchManager_DrawFromShoeDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_DrawFromShoeDone", 1, a); }
EXPORT void Register_CMatchManager_LeaveMatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_LeaveMatchDone", 1, a); }
EXPORT void Register_CMatchManager_FinishMatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_FinishMatchDone", 1, a); }
EXPORT void Register_CMatchManager_DeleteMatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CMatchManager_DeleteMatchDone", 1, a); }
EXPORT void CStoreManager_FetchProductInformation(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CStoreManager_FetchProductInformation", 1, a); }
EXPORT void CStoreManager_GetPurchaseHistory(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CStoreManager_GetPurchaseHistory", 1, a); }
EXPORT void CStoreManager_LaunchPurchase(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CStoreManager_LaunchPurchase", 1, a); }
EXPORT void Register_CStoreManager_FetchProductInformationDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CStoreManager_FetchProductInformationDone", 1, a); }
EXPORT void Register_CStoreManager_GetPurchaseHistoryDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CStoreManager_GetPurchaseHistoryDone", 1, a); }
EXPORT void Register_CStoreManager_LaunchPurchaseDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CStoreManager_LaunchPurchaseDone", 1, a); }
EXPORT void CTribe_ListUsers(const char* a0, int a1, int a2) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2 }; call("CTribe_ListUsers", 3, a); }
EXPORT void CTribe_ListFriends(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CTribe_ListFriends", 1, a); }
EXPORT void CTribe_BlacklistFriends(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CTribe_BlacklistFriends", 1, a); }
EXPORT void CTribe_ChangeRelationshipStatus(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CTribe_ChangeRelationshipStatus", 1, a); }
EXPORT void CTribe_FriendsBestHighScore(int a0, int a1, const char* a2, const char* a3) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2, (intptr_t)a3 }; call("CTribe_FriendsBestHighScore", 4, a); }
EXPORT void CTribe_ListNetworkFriends(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CTribe_ListNetworkFriends", 2, a); }
EXPORT void CTribe_FindOpponents(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CTribe_FindOpponents", 2, a); }
EXPORT void Register_CTribe_ListUsersDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CTribe_ListUsersDone", 1, a); }
EXPORT void Register_CTribe_ListFriendsDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CTribe_ListFriendsDone", 1, a); }
EXPORT void Register_CTribe_BlacklistFriendsDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CTribe_BlacklistFriendsDone", 1, a); }
EXPORT void Register_CTribe_ChangeRelationshipStatusDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CTribe_ChangeRelationshipStatusDone", 1, a); }
EXPORT void Register_CTribe_FriendsBestHighScoreDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CTribe_FriendsBestHighScoreDone", 1, a); }
EXPORT void Register_CTribe_ListNetworkFriendsDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CTribe_ListNetworkFriendsDone", 1, a); }
EXPORT void Register_CTribe_FindOpponentsDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CTribe_FindOpponentsDone", 1, a); }
EXPORT void CUser_LoginAnonymous(void) { call("CUser_LoginAnonymous", 0, 0); }
EXPORT void CUser_LoginNetwork(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_LoginNetwork", 1, a); }
EXPORT void CUser_ResumeSession(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_ResumeSession", 1, a); }
EXPORT void CUser_Logout(void) { call("CUser_Logout", 0, 0); }
EXPORT void CUser_Link(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_Link", 1, a); }
EXPORT void CUser_Unlink(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_Unlink", 1, a); }
EXPORT void CUser_Convert(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_Convert", 1, a); }
EXPORT void CUser_UserExist(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CUser_UserExist", 2, a); }
EXPORT void CUser_MailPassword(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_MailPassword", 1, a); }
EXPORT void CUser_ChangePassword(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_ChangePassword", 1, a); }
EXPORT void CUser_ChangeEmail(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_ChangeEmail", 1, a); }
EXPORT void CUser_SetProfile(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_SetProfile", 1, a); }
EXPORT void CUser_GetProfile(void) { call("CUser_GetProfile", 0, 0); }
EXPORT void CUser_SetProperties(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CUser_SetProperties", 2, a); }
EXPORT void CUser_GetProperties(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_GetProperties", 1, a); }
EXPORT void CUser_SetProperty(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CUser_SetProperty", 2, a); }
EXPORT void CUser_GetProperty(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CUser_GetProperty", 2, a); }
EXPORT void CUser_DeleteProperty(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CUser_DeleteProperty", 2, a); }
EXPORT void CUser_Balance(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_Balance", 1, a); }
EXPORT void CUser_Transaction(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_Transaction", 1, a); }
EXPORT void CUser_TxHistory(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CUser_TxHistory", 2, a); }
EXPORT void CUser_KeyValueRead(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_KeyValueRead", 1, a); }
EXPORT void CUser_KeyValueWrite(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_KeyValueWrite", 1, a); }
EXPORT void CUser_KeyValueDelete(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_KeyValueDelete", 1, a); }
EXPORT void CUser_BinaryRead(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_BinaryRead", 1, a); }
EXPORT void CUser_BinaryWrite(const char* a0, void* a1, unsigned int a2) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2 }; call("CUser_BinaryWrite", 3, a); }
EXPORT void CUser_BinaryDelete(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_BinaryDelete", 1, a); }
EXPORT void CUser_RegisterEventListener(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_RegisterEventListener", 1, a); }
EXPORT void CUser_UnregisterEventListener(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_UnregisterEventListener", 1, a); }
EXPORT void CUser_PushEvent(const char* a0, const char* a1, const char* a2, const char* a3) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2, (intptr_t)a3 }; call("CUser_PushEvent", 4, a); }
EXPORT void CUser_Publish(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CUser_Publish", 2, a); }
EXPORT void CUser_GetGodfatherCode(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_GetGodfatherCode", 1, a); }
EXPORT void CUser_GetGodfather(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_GetGodfather", 1, a); }
EXPORT void CUser_SetGodfather(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CUser_SetGodfather", 2, a); }
EXPORT void CUser_GetGodchildren(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_GetGodchildren", 1, a); }
EXPORT void CUser_Outline(void) { call("CUser_Outline", 0, 0); }
EXPORT void CUser_RegisterForNotification(void) { call("CUser_RegisterForNotification", 0, 0); }
EXPORT void CUser_ListAchievements(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_ListAchievements", 1, a); }
EXPORT void CUser_EarnAchievement(const char* a0, int a1, const char* a2) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1, (intptr_t)a2 }; call("CUser_EarnAchievement", 3, a); }
EXPORT void CUser_TransactionExtended(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_TransactionExtended", 1, a); }
EXPORT void CUser_SetAchievementData(const char* a0) { intptr_t a[] = { (intptr_t)a0 }; call("CUser_SetAchievementData", 1, a); }
EXPORT void CUser_Batch(const char* a0, const char* a1) { intptr_t a[] = { (intptr_t)a0, (intptr_t)a1 }; call("CUser_Batch", 2, a); }
EXPORT void* CUser_GetDisplayName(void) { return (void*)call("CUser_GetDisplayName", 0, 0); }
EXPORT void* CUser_GetGamerID(void) { return (void*)call("CUser_GetGamerID", 0, 0); }
EXPORT void* CUser_GetMail(void) { return (void*)call("CUser_GetMail", 0, 0); }
EXPORT void Register_CUser_LoginAnonymousDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_LoginAnonymousDone", 1, a); }
EXPORT void Register_CUser_LoginNetworkDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_LoginNetworkDone", 1, a); }
EXPORT void Register_CUser_ResumeSessionDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_ResumeSessionDone", 1, a); }
EXPORT void Register_CUser_LogoutDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_LogoutDone", 1, a); }
EXPORT void Register_CUser_LinkDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_LinkDone", 1, a); }
EXPORT void Register_CUser_UnlinkDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_UnlinkDone", 1, a); }
EXPORT void Register_CUser_ConvertDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_ConvertDone", 1, a); }
EXPORT void Register_CUser_UserExistDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_UserExistDone", 1, a); }
EXPORT void Register_CUser_MailPasswordDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_MailPasswordDone", 1, a); }
EXPORT void Register_CUser_ChangePasswordDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_ChangePasswordDone", 1, a); }
EXPORT void Register_CUser_ChangeEmailDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_ChangeEmailDone", 1, a); }
EXPORT void Register_CUser_SetProfileDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_SetProfileDone", 1, a); }
EXPORT void Register_CUser_GetProfileDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_GetProfileDone", 1, a); }
EXPORT void Register_CUser_SetPropertiesDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_SetPropertiesDone", 1, a); }
EXPORT void Register_CUser_GetPropertiesDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_GetPropertiesDone", 1, a); }
EXPORT void Register_CUser_SetPropertyDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_SetPropertyDone", 1, a); }
EXPORT void Register_CUser_GetPropertyDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_GetPropertyDone", 1, a); }
EXPORT void Register_CUser_DeletePropertyDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_DeletePropertyDone", 1, a); }
EXPORT void Register_CUser_BalanceDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_BalanceDone", 1, a); }
EXPORT void Register_CUser_TransactionDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_TransactionDone", 1, a); }
EXPORT void Register_CUser_TxHistoryDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_TxHistoryDone", 1, a); }
EXPORT void Register_CUser_KeyValueReadDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_KeyValueReadDone", 1, a); }
EXPORT void Register_CUser_KeyValueWriteDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_KeyValueWriteDone", 1, a); }
EXPORT void Register_CUser_KeyValueDeleteDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_KeyValueDeleteDone", 1, a); }
EXPORT void Register_CUser_BinaryReadDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_BinaryReadDone", 1, a); }
EXPORT void Register_CUser_BinaryWriteDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_BinaryWriteDone", 1, a); }
EXPORT void Register_CUser_BinaryDeleteDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_BinaryDeleteDone", 1, a); }
EXPORT void Register_CUser_PushEventDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_PushEventDone", 1, a); }
EXPORT void Register_CUser_PublishDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_PublishDone", 1, a); }
EXPORT void Register_CUser_GetGodfatherCodeDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_GetGodfatherCodeDone", 1, a); }
EXPORT void Register_CUser_GetGodfatherDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_GetGodfatherDone", 1, a); }
EXPORT void Register_CUser_SetGodfatherDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_SetGodfatherDone", 1, a); }
EXPORT void Register_CUser_GetGodchildrenDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_GetGodchildrenDone", 1, a); }
EXPORT void Register_CUser_OutlineDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_OutlineDone", 1, a); }
EXPORT void Register_CUser_ListAchievementsDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_ListAchievementsDone", 1, a); }
EXPORT void Register_CUser_EarnAchievementDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_EarnAchievementDone", 1, a); }
EXPORT void Register_CUser_TransactionExtendedDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_TransactionExtendedDone", 1, a); }
EXPORT void Register_CUser_SetAchievementDataDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_SetAchievementDataDone", 1, a); }
EXPORT void Register_CUser_BatchDone(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_BatchDone", 1, a); }
EXPORT void Register_CUser_EventReceived(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_EventReceived", 1, a); }
EXPORT void Register_CUser_EventError(void* a0) { intptr_t a[] = { (intptr_t)a0 }; call("Register_CUser_EventError", 1, a); }
