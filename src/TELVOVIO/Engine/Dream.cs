/*
 * Model of one dream entry filled from cloud JSON. Its title and description are looked up by key
 * through LocalizationManager, and its price is combined with the account's crystals to give
 * tickets and progress.
 */
namespace TELVOVIO.Engine
{
	public class Dream : Model
	{
		public int id = -1;

		public float latitude = 0;

		public float longitude = 0;
		
		public int crystalPrice = 0;

		public bool comingSoon = false;

		public string titleLocalization = string.Empty;

		public string descriptionLocalization = string.Empty;

		public string mediaURL = string.Empty;

		public string facebookURL = string.Empty;

		public DreamCategory category;

		public string TitleLocalized
		{
			get
			{
				return LocalizationManager.Instance.GetRemoteLocalization(titleLocalization);
			}
		}

		public string DescriptionLocalized
		{
			get
			{
				return LocalizationManager.Instance.GetRemoteLocalization(descriptionLocalization);
			}
		}

		public string CrystalPrice
		{
			get
			{
				return crystalPrice.ToString();
			}
		}

		/// <summary>
		/// Shows the crystals left over after whole tickets, against the price: 2350 crystals at a
		/// price of 1000 show 350 / 1000. A price of zero or less shows the full count.
		/// </summary>
		public string CrystalsCount
		{
			get
			{
				int crystalscount = (int) AccountManager.Instance.userAccount.dorrolixCrystals;
				
				if(crystalPrice > 0)
				{
					crystalscount %= crystalPrice;
					return crystalscount.ToString().MakeThousandSeparations() + " / "+CrystalPrice.MakeThousandSeparations();
				}
				else
				{
					return crystalscount.ToString().MakeThousandSeparations();
				}

			}
		}

		public UnityEngine.Vector3 PourcentNextTicket
		{
			get
			{
				int crystalscount = (int) AccountManager.Instance.userAccount.dorrolixCrystals;
				return GetPourcentNextTicket(crystalscount);
			}
		}
		
		/// <summary>
		/// x is the clamped fraction toward the next ticket, and y and z stay 1; 350 of 1000 gives
		/// (0.35, 1, 1). A price of zero or less gives Vector3.zero.
		/// </summary>
		public UnityEngine.Vector3 GetPourcentNextTicket(int crystals)
		{
			if(crystalPrice > 0)
			{
				crystals %= crystalPrice;
				return new UnityEngine.Vector3(UnityEngine.Mathf.Clamp01(crystals/(float) crystalPrice), 1, 1);
			}
			else
			{
				return UnityEngine.Vector3.zero;		
			}

		}
		
		public string DreamTickets
		{
			get
			{
				return ConvertCrystalsToTickets((int)AccountManager.Instance.userAccount.dorrolixCrystals).ToString();
			}
		}

		public int IntDreamTickets
		{
			get
			{
				return int.Parse(DreamTickets);
			}
		}
		
		/// <summary>
		/// The price is raised to at least 1, so a free dream gives one ticket per crystal; 2350 at
		/// 1000 gives 2.
		/// </summary>
		public int ConvertCrystalsToTickets(int crystals)
		{
			return UnityEngine.Mathf.FloorToInt(crystals/UnityEngine.Mathf.Max((float)crystalPrice,1f));
		}		
	}
}
