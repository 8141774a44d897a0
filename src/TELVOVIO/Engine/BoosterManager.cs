/*
 * Holds the booster catalogue and the player's current selection, and after login fetches booster
 * prices from a private cloud key-value entry. Prices are kept as parsed JSON and looked up by
 * booster type, with -1 meaning unknown. Lookups by type and selection checks both compare m_type
 * strings.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO.Engine
{
    [Manager]
    public class BoosterManager : Singleton<BoosterManager>
    {        
        /// <summary>
        /// Contains object of all boosters available
        /// </summary>
        [HideInInspector]
        public List<Booster> m_boosters;
       

        /// <summary>
        /// Prices of the boosters on the scenes
        /// </summary>
        LitJson.JsonData m_remotePrices;

        public List<string> m_tempSelectedBoosters;
        public List<Booster> m_selectedBoosters;
     
        public List<Booster> SelectedBoosters
        {
            get { return m_selectedBoosters; }
        }

        public void ClearSelectedBoosters()
        {
            m_selectedBoosters.Clear();
        }

        private void Start()
        {
            // Reads prices now if already logged in; otherwise the read waits for the
            // login-complete event.
            if (Singleton<AccountManager>.Instance.IsLoggedIn)
                LoadRemotePrices();
            else
                EventDelegate.Add(Singleton<AccountManager>.Instance.OnLoginComplete, new EventDelegate.Callback(LoadRemotePrices));
        }
        /// <summary>
        /// Retries left after failed reads; the post-decrement test allows five retries starting
        /// from 5, after which the counter sits at -1 and failures stop rescheduling.
        /// </summary>
        public int retryLoadPrice = 5;
        private void LoadRemotePrices()
        {
            TELVOVIO.ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("private", Singleton<TELVOVIO.ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.boosters,
                         (TELVOVIO.ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult) =>
                {
                    // A null value leaves any previously parsed prices in place.
                    if (_keyValueReadResult.value != null)
                        m_remotePrices = LitJson.JsonMapper.ToObject(_keyValueReadResult.value);
                },
                         (string _errorMessage) =>
                {
                    // Invoke finds the method by its name string, so renaming LoadRemotePrices
                    // breaks retries.
                    if (retryLoadPrice-- > 0)
                        Invoke("LoadRemotePrices", 0.5f);
                });
        }

        public int GetRemotePrice(string a_key)
        {
            // Example: with prices {"x":200}, key x returns 200; a missing key, a non-integer
            // value or no loaded data returns -1.
            if (m_remotePrices != null && m_remotePrices.Keys.Contains(a_key) && m_remotePrices[a_key].IsInt)
                return (int)m_remotePrices[a_key];
            else
                return -1;
        }

        public bool IsSelected(string a_type)
        {
            return m_selectedBoosters.Find(b => b.m_type == a_type) != null;
        }

        public Booster GetBoosterByType(string a_boosterType)
        {
            return m_boosters.Find(b => b.m_type.Equals(a_boosterType));
        }

        public bool BoosterIsActif(string a_boosterType)
        {
            Booster b = GetBoosterByType(a_boosterType);
            // An unknown type counts as active.
            return b == null || b.state == Booster.eState.ACTIF;
        }
    }

}
