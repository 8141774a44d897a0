/*
 * Node of the dream catalogue tree. It holds dreams, subcategories that link back through parent,
 * a Travels or Gifts type, and a title key resolved through LocalizationManager.
 */
using System.Collections.Generic;
using TELVOVIO.ClanOfTheCloud;

namespace TELVOVIO.Engine
{
	public class DreamCategory : Model
	{	
		public enum eCategoryType
		{
			Travels,
			Gifts
		}

		public eCategoryType type;

		public string titleLocalization = string.Empty;

		public string mediaURL = string.Empty;

		public List<Dream> dreams = new List<Dream>();

		public List<DreamCategory> categories = new List<DreamCategory>();

		public DreamCategory parent = null;

		public bool HasCategories
		{
			get
			{
				return !ArrayExtensions.IsNullOrEmpty(categories);
			}
		}

		public bool HasDreams
		{
			get
			{
				return !ArrayExtensions.IsNullOrEmpty(dreams);
			}
		}
		
		public string TitleLocalized
		{
			get
			{
				return LocalizationManager.Instance.GetRemoteLocalization(titleLocalization);
			}
		}
	}
}
