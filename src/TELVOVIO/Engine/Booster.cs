/*
 * Serializable booster description keyed by its type string, which also defines equality. Its
 * display properties pull the atlas from menu parameters, the price from BoosterManager, and the
 * name and description from localization.
 */
using UnityEngine;
using System;
namespace TELVOVIO.Engine{
	[Serializable]
	public class Booster : IEquatable<Booster> {
		// Enumeration des etats des Boosters
		public enum eState {ACTIF, PASSIF}

		//Donne si le booster est actif ou passif
		public eState state;
		public string m_type = "";
		public string m_sprite = "";
		public bool m_enabled = true; //If booster is enabled
	
		[LocalizationKey] public string m_nameKey = "";
		[LocalizationKey] public string m_descKey = "";

		public Booster(string a_type){
			m_type = a_type;
		}

		public bool Equals(Booster other) {
			// Two boosters with the same m_type are equal even if their sprite, state or keys
			// differ.
			return other != null && m_type == other.m_type;
		}

		public override bool Equals(object obj) {
			return Equals(obj as Booster);
		}

		/// <summary>
		/// Atlas source du booster
		/// </summary>
		public UIAtlas Atlas
		{
			get{
				// Returns null while no menu parameters are loaded.
				if(MenuParameters.Get() == null)
					return null;
				return MenuParameters.Get().boosterParams.m_atlas;
			}
		}

		public int RemotePrice
		{
			get{
				// Gives -1 until remote prices load, or when the type has no integer price.
				return Singleton<BoosterManager>.Instance.GetRemotePrice(m_type);
			}
		}

		public string Name {get { return LocalizationManager.Get(m_nameKey); } }
		public string Description {get { return LocalizationManager.Get(m_descKey); } }

		public string Infos
		{
			get
			{
				// Both keys must exist, otherwise the popup gets an empty string; with both
				// present, the name appears in NGUI colour markup, followed by a blank line and
				// the description.
				if (Singleton<LocalizationManager>.Instance.HasKey(m_nameKey) && Singleton<LocalizationManager>.Instance.HasKey(m_descKey))
					return "[c][E65C00]" + Name + " :[-][/c]" + '\n' + '\n' + Description;
				else
					return string.Empty;
			}
		}
	}

}
