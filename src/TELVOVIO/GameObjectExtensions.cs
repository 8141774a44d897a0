using System.Reflection;
using UnityEngine;

namespace TELVOVIO
{
	/// <summary>
	/// Extension toolbox on GameObjectExtension
	/// </summary>
	public static class GameObjectExtensions
	{
		/// <summary>
		/// Copy a component to a given <paramref name="pDestination"/> GameObject
		/// </summary>
		/// <param name="pDestination">The gameObject that will receive the copy</param>
		/// <param name="pOriginalComponent">The component to copy to destination</param>
		public static Component CopyComponent(this GameObject pDestination, Component pOriginalComponent)
		{
			// On va chercher le composant a copier
			var t_type = pOriginalComponent.GetType();
			Component t_copy = pDestination.AddComponent(t_type);

			// Copie des champs
			var t_fields = t_type.GetFields();

			foreach (FieldInfo t_field in t_fields)
			{
				t_field.SetValue(t_copy, t_field.GetValue(pOriginalComponent));
			}

			// Done
			return t_copy;
		}
	}
}
