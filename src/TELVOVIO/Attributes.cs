/*
 * Marker attributes derived from Unity's PropertyAttribute. They have no behaviour here and only
 * carry settings for editor code that reads them from fields, or from classes in the case of
 * ManagerAttribute.
 */
using System;
using UnityEngine;

namespace TELVOVIO
{
	// UnityEditor Extension
	[AttributeUsage(AttributeTargets.Class)]
	public class ManagerAttribute:PropertyAttribute
	{
		public ManagerAttribute(){}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class EnumCOTCFieldAttribute:PropertyAttribute
	{
		public EnumCOTCFieldAttribute(){}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SceneNameAttribute:PropertyAttribute
	{
		/// <summary>
		/// selectedValue is a public field that whoever reads the attribute can use to hold state.
		/// enableOnly defaults to true both here and in the constructor.
		/// </summary>
		public int selectedValue;
		public bool enableOnly = true;

		public SceneNameAttribute(bool enableOnly = true)
		{
			this.enableOnly = enableOnly;
		}
	}


	[AttributeUsage(AttributeTargets.Field)]
	public class EnumSubTypeAttribute : PropertyAttribute
	{
		/// <summary>
		/// The Type passed to the constructor, kept for readers of the attribute.
		/// </summary>
		public Type baseType;
		public EnumSubTypeAttribute(Type a_baseType)
		{
			this.baseType = a_baseType;
		}

	}

	// Allows you to make a property appear in the inspector but not be editable.
	[AttributeUsage(AttributeTargets.Field)]
	public class ReadOnlyAttribute : PropertyAttribute
	{
		public ReadOnlyAttribute(){}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class UIAtlasSelectorAttribute : PropertyAttribute
	{
		public UIAtlasSelectorAttribute(){}
	}


	[AttributeUsage(AttributeTargets.Field)]
	public class UISpriteSelectorAttribute : PropertyAttribute
	{
		/// <summary>
		/// Stores the name of another field that holds the atlas, which is read back through
		/// AtlasVarName.
		/// </summary>
		public UISpriteSelectorAttribute(string a_atlasVarName)
		{
			m_atlasVarName = a_atlasVarName; 
		}

		public string AtlasVarName
		{
			get{ return m_atlasVarName;}
		}

		private string m_atlasVarName = string.Empty;
	}
	
	[AttributeUsage(AttributeTargets.Field)]
	public class LocalizationKeyAttribute : PropertyAttribute
	{
		public LocalizationKeyAttribute(){}
	}
}
