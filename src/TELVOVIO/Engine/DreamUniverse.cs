/*
 * Root of the dream tree. UpdateModel maps JSON to categories with LitJson and leaves them
 * unchanged on null or empty input.
 */
using System.Collections.Generic;
using UnityEngine;
using TELVOVIO.ClanOfTheCloud;
using LitJson;

namespace TELVOVIO.Engine
{
	public class DreamUniverse : RemoteModel<DreamUniverse> 
	{
		public List<DreamCategory> categories = new List<DreamCategory>();
		
		
		protected override void UpdateModel(string a_dataJson)
		{
			if (!string.IsNullOrEmpty(a_dataJson))
			{
				categories = JsonMapper.ToObject<List<DreamCategory>>(a_dataJson);
			}
		}
	}
}
