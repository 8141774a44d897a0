/*
 * Shows the leaderboard panel, which is created once from a resource and kept in a static
 * instance. Each opening clears the rows and shows the loading indicator. It then either asks
 * GameLeaderboardData for fresh data or, within 30 seconds of the last request, redraws the last
 * result. The data object's update and failure events fill the rows or show a message. A completed
 * login resets the throttle so the next opening fetches again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
    public class GameLeaderboard : BaseMonoBehaviour
    {
        const float TIME_BETWEEN_REQUESTS = 30.0f;

        static GameLeaderboard m_instance;

        GameLeaderboardData m_data;

        [Serializable]
        public class LocalizationKeys
        {
            [LocalizationKey] public string LeaderboardGetFailTitle = "LeaderboardGetFailTitle";
            [LocalizationKey] public string LeaderboardGetFailMessage = "LeaderboardGetFailMessage";
            [LocalizationKey] public string LeaderboardCouldntGetData = "LeaderboardCouldntGetData";
            [LocalizationKey] public string LeaderboardBeTheFirst = "LeaderboardBeTheFirst";
        }
        public LocalizationKeys localizationKeys = new LocalizationKeys();

        public List<GameLeaderboardItem> m_dataItem;
        public GameObject m_separator;
        public UILabel m_message;
        public GameObject m_loading;

        public Tweener m_tweener;

        /// <summary>
        /// Starts far in the past so the first opening always passes the 30-second check, since
        /// Time.time is never negative.
        /// </summary>
        float m_lastRequestTime = -9000.0f;
        /// <summary>
        /// While a request is in flight, an opening inside the throttle window waits for that
        /// request's callback instead of redrawing old data.
        /// </summary>
        bool m_requestPending;

        static public bool IsHidden
        {
            get
            {
                // False when the panel was never created.
                return m_instance != null && m_instance.m_tweener.InHiddenState;
            }
        }

        static public void OpenLeaderboard()
        {
            if (m_instance == null)
            {
                GameObject prefab = ResourcesManager.Load("GameLeaderboardPanel") as GameObject;
                m_instance = UnifiedUIRootTools.AddChild(prefab).GetComponent<GameLeaderboard>();
                // Init runs only on creation, so the data callbacks are registered once.
                m_instance.Init();                
            }            
            m_instance.ShowLeaderboard();            
        }

        void Start()
        {
            EventDelegate.Add(AccountManager.Instance.OnLoginComplete, ResetRequestTime);
        }

        void OnDestroy()
        {
            EventDelegate.Remove(AccountManager.Instance.OnLoginComplete, ResetRequestTime);
        }

        void ResetRequestTime()
        {
            m_lastRequestTime = -9000.0f;
        }

        void Init()
        {
            // Init data 
            m_data = new GameLeaderboardData();
            EventDelegate.Add(m_data.m_onLeaderboardUpdated, UpdateLeaderboard);
            EventDelegate.Add(m_data.m_onLeaderboardUpdateFailed, UpdateLeaderboardFailed);
        }

        void ShowLeaderboard()
        {
            GetLeaderboard();            
            m_tweener.Show(false);
            // Binds the Android back key to closing the panel; CloseLeaderboard removes the
            // binding.
            AndroidKeysManager.PushMethod(CloseLeaderboard, true);
        }

        public void CloseLeaderboard()
        {
            m_tweener.Hide(false);
            AndroidKeysManager.RemoveMethod(CloseLeaderboard);
        }

        void GetLeaderboard()
        {
            CleanUp();

            // With a request at 100 s, openings up to 130 s skip the network, because the gap must
            // be strictly more than 30 seconds.
            if ((Time.time - m_lastRequestTime) > TIME_BETWEEN_REQUESTS)
            {
                m_requestPending = true;
                m_data.GetLeaderboard();
                m_lastRequestTime = Time.time;
            }
            else if (!m_requestPending)
            {
                // Redraws from the FinalLeaderboard already held by the data object.
                EventDelegate.Execute(m_data.m_onLeaderboardUpdated);
            }
        }

        void CleanUp()
        {
            for (int i = 0; i < m_dataItem.Count; i++)
            {
                m_dataItem[i].gameObject.SetActive(false);
            }
            m_message.gameObject.SetActive(false);
            // The loading indicator stays on until UpdateLeaderboard or UpdateLeaderboardFailed
            // hides it.
            m_loading.SetActive(true);
            m_separator.SetActive(false);
        }				

        void UpdateLeaderboard()
        {
            m_requestPending = false;
            m_loading.SetActive(false);

            List<GameLeaderboardData.PlayerData> data = m_data.FinalLeaderboard;

            if (data.IsNullOrEmpty())
            {
                m_message.text = LocalizationManager.Get(localizationKeys.LeaderboardBeTheFirst);
                m_message.gameObject.SetActive(true);
            }
            else
            {
                // Each entry needs a row in m_dataItem; BuildLeaderboard's requests ask for at
                // most nine entries, either the top nine or the top three plus a page of six.
                for (int i = 0; i < data.Count; i++)
                {
                    var item = data[i];

                    m_dataItem[i].gameObject.SetActive(true);
                    // Highlights the row whose rank equals the player's. PlayerRank is -1 for a
                    // player without a score, and ranks start at 1, so no row matches.
                    m_dataItem[i].SetData(item.pseudo, item.rank, item.score, item.avatar, item.rank == m_data.PlayerRank);
                }

                for (int i = data.Count; i < m_dataItem.Count; i++)
                {
                    m_dataItem[i].gameObject.SetActive(false);
                }

                if (data.Count > 2)
                {
                    m_separator.SetActive(true);
                }
            }
        }

        void UpdateLeaderboardFailed()
        {                        
            m_requestPending = false;
            // Clears the throttle so the next opening retries at once instead of waiting 30
            // seconds.
            ResetRequestTime();
            m_message.text = m_data.FailedMessage;
            m_loading.SetActive(false);
            m_message.gameObject.SetActive(true);
        }
    }
}
