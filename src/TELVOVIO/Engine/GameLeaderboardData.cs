/*
 * Fetches leaderboard data through a chain of AccountManager callbacks and merges it into
 * FinalLeaderboard. GetLeaderboard first asks for the player's own rank. An unranked player, or
 * one ranked 1 to 8, then gets the top nine. Any other player gets the top three followed by the
 * page of six that contains their rank. The chain ends either in BuildLeaderboard, which fires
 * m_onLeaderboardUpdated, or in an error that stores FailedMessage and fires
 * m_onLeaderboardUpdateFailed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TELVOVIO.Engine
{
    public class GameLeaderboardData
    {
        /// <summary>
        /// Used both as the size of the local page requested and to number that page's entries.
        /// </summary>
        const int m_localLeaderboardPageSize = 6;

        public class PlayerData
        {
            public string pseudo;
            public long rank;
            public long score;
            public string avatar;

            public PlayerData(string pPseudo, long pRank, long pScore, string pAvatar)
            {
                pseudo = pPseudo;
                rank = pRank;
                score = pScore;
                avatar = pAvatar;
            }

            public override string ToString()
            {
                StringBuilder str = new StringBuilder();
                str.Append("pseudo : ").Append(pseudo);
                str.Append(", rank : ").Append(rank);
                str.Append(", score : ").Append(score);
                str.Append(", avatar : ").Append(avatar);
                return str.ToString();
            }
        }
        private string m_failedMessage;
        private PlayerData m_dataPlayer;
        private List<PlayerData> m_localLeaderboard;
        private List<PlayerData> m_topLeaderboard;
        private List<PlayerData> m_finalLeaderboard;

        public List<EventDelegate> m_onLeaderboardUpdated = new List<EventDelegate>();
        public List<EventDelegate> m_onLeaderboardUpdateFailed = new List<EventDelegate>();

        public List<PlayerData> FinalLeaderboard
        {
            get
            {
                return m_finalLeaderboard;
            }
        }

        public long PlayerRank
        {
            get
            {
                return m_dataPlayer == null ? -1 : m_dataPlayer.rank;
            }
        }

        public string FailedMessage
        {
            get
            {
                return m_failedMessage;
            }
        }

        public void GetLeaderboard()
        {
            m_topLeaderboard = new List<PlayerData>();
            // Fresh lists are made for each request; BuildLeaderboard empties them again once
            // merged.
            m_localLeaderboard = new List<PlayerData>();

            GetPlayerRank();
        }

        void GetPlayerRank()
        {
            AccountManager.Instance.GetMyRank(OnResultGetMyRank, OnFailGetMyRank, 1, "private");
        }


        void OnResultGetMyRank(object _result)
        {
            var gameModeObject = (TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.GameModeJson) _result;

            // Only the first score in the response is taken as the player's.
            var mainScore = gameModeObject.scores[0];

            string playerName = "Unknown";
            string playerAvatar = string.Empty;

            if (mainScore.profileProperty != null) // Warning, if another player sends data, the developper must use profileProperty and not profileProperties
            {
                playerName = (string) mainScore.profileProperty.PS;
                playerAvatar = (string) mainScore.profileProperty.AV;
            }

            m_dataPlayer = new PlayerData((string)playerName, (int)gameModeObject.rankOfFirst, (long)mainScore.score.score, playerAvatar);

            GetTopLeaderboard();                       
        }

        void OnFailGetMyRank(string _errorMessage)
        {
            // A player without a score is treated as unranked: PlayerRank becomes -1 and the top
            // nine are fetched.
            if (_errorMessage == "MissingScore")
            {
                m_dataPlayer = null;
                GetTopLeaderboard();
                return;
            }

            m_failedMessage = _errorMessage;
            EventDelegate.Execute(m_onLeaderboardUpdateFailed);
        }

        void GetTopLeaderboard()
        {
            // Rank 5 fetches page 1 of size 9 and shows it alone. Rank 20 fetches ranks 1 to 3 and
            // then the player's page.
            if ( (m_dataPlayer == null) || (m_dataPlayer.rank < 9) )
            {
                AccountManager.Instance.GetLeaderboardScores(1, 9, OnResultGetLeaderBoardTop10, OnFailGetLeaderBoard, "private");
            }
            else
            {
                AccountManager.Instance.GetLeaderboardScores(1, 3, OnResultGetLeaderBoardTop3, OnFailGetLeaderBoard, "private");
            }
        }

        void OnResultGetLeaderBoardTop10(object _result)
        {
            var gameModeObject = (TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.GameModeJson) _result;

            FetchTopLeaderboard(gameModeObject);            

            BuildLeaderboard();
        }

        void OnResultGetLeaderBoardTop3(object _result)
        {
            var gameModeObject = (TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.GameModeJson) _result;

            FetchTopLeaderboard(gameModeObject);

            GetLocalLeaderboard();
        }

        void FetchTopLeaderboard(TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.GameModeJson _result)
        {
            // Entries are numbered from 1 in response order, matching page 1.
            long playerRank = 1;

            foreach (var scoreData in _result.scores)
            {
                string playerName = "Unknown";
                string playerAvatar = string.Empty;

                if (scoreData.profileProperty != null)
                {
                    playerName = (string)scoreData.profileProperty.PS;
                    playerAvatar = (string)scoreData.profileProperty.AV;
                }

                m_topLeaderboard.Add(new PlayerData(playerName, playerRank, (long)scoreData.score.score, playerAvatar));
                playerRank++;
            }
        }

        void OnFailGetLeaderBoard(string _errorMessage)
        {
            // MissingScore on the top request builds from the still-empty lists, so the view shows
            // its be-the-first message.
            if (_errorMessage == "MissingScore")
            {
                BuildLeaderboard();
            }
            else
            {
                m_failedMessage = _errorMessage;
                EventDelegate.Execute(m_onLeaderboardUpdateFailed);
            }
        }

        void GetLocalLeaderboard()
        {            
            // Integer division picks the 1-based page: for rank 20, (20 - 1) / 6 is 3, giving page
            // 4, which covers ranks 19 to 24.
            int index = Mathf.FloorToInt((m_dataPlayer.rank - 1) / m_localLeaderboardPageSize) + 1;

            AccountManager.Instance.GetLeaderboardScores(index, m_localLeaderboardPageSize, OnResultGetLocalLeaderboard, OnfailGetLocalLeaderboard, "private");
        }

        void OnResultGetLocalLeaderboard(object _result)
        {
            var gameModeObject = (TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.GameModeJson) _result;

            // First rank on the player's page: for rank 20, 3 * 6 + 1 = 19, so the entries are
            // numbered 19 onward.
            long playerRank = Mathf.FloorToInt((m_dataPlayer.rank - 1) / m_localLeaderboardPageSize) * m_localLeaderboardPageSize + 1;

            foreach (var scoreData in gameModeObject.scores)
            {
                string playerName = "Unknown";
                string playerAvatar = string.Empty;                

                if (scoreData.profileProperty != null)
                {
                    playerName = (string)scoreData.profileProperty.PS;
                    playerAvatar = (string)scoreData.profileProperty.AV;
                }

                m_localLeaderboard.Add(new PlayerData(playerName, playerRank, (long)scoreData.score.score, playerAvatar));
                playerRank++;
            }

            BuildLeaderboard();
        }

        void OnfailGetLocalLeaderboard(string _errorMessage)
        {
            m_failedMessage = _errorMessage;
            EventDelegate.Execute(m_onLeaderboardUpdateFailed);
        }

        void BuildLeaderboard()
        {
            m_finalLeaderboard = new List<PlayerData>();
            m_finalLeaderboard.AddRange(m_topLeaderboard);
            // Three top entries always take the local page as well. A top-nine result with four or
            // more entries stands alone. One with fewer than four adds the local list, which that
            // path leaves empty.
            if (m_finalLeaderboard.Count < 4)
            {
                m_finalLeaderboard.AddRange(m_localLeaderboard);
            }
            // After clearing, m_finalLeaderboard is the only list holding the entries.
            m_topLeaderboard.Clear();
            m_localLeaderboard.Clear();

            EventDelegate.Execute(m_onLeaderboardUpdated);
        }
    }
}
