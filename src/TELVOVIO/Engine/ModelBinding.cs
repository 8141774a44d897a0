/*
 * Copies one public member of the current model onto a target property, every frame, including
 * edit mode when updateInEditorMode is set. The member named by propertyName is looked up by
 * reflection as a field, then a property, then a parameterless method. The lookup is cached and
 * redone only when the ModelView's model changes.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace TELVOVIO.Engine
{
	[ExecuteInEditMode]
	public class ModelBinding : BaseMonoBehaviour
	{
		public ModelView modelView;
		public string propertyName;
		public PropertyReference target;
		public bool updateInEditorMode = true;
		
		[System.NonSerialized] Model model;

		
		[System.NonSerialized] FieldInfo fieldInfo;
		[System.NonSerialized] PropertyInfo propertyInfo;
		[System.NonSerialized] MethodInfo methodInfo;
		
		
		public void Update()
		{
			// Outside play mode this runs only when updateInEditorMode is set.
			if(updateInEditorMode || Application.isPlaying) {
				UpdateTarget();
			}
		}
		
		
		public void OnEnable()
		{
			UpdateTarget();
		}
		
		
		public void UpdateTarget()
		{
			object new_value = GetPropertyValue();
			
			// Compared by reference, so Set is skipped for the same object, while boxed values
			// from separate reads never match and are set on every call.
			if(target != null && target.Get() != new_value)
			{
				target.Set(new_value);
			}
		}
		
		
		public object GetPropertyValue()
		{
			UpdateReflectionData();
			
			if(fieldInfo != null)
			{
				return fieldInfo.GetValue(model);
			}
			else
			if(propertyInfo != null)
			{
				return propertyInfo.GetValue(model,null);
			}
			else
			if(methodInfo != null)
			{
				return methodInfo.Invoke(model,null);
			}
			else
			{
				return null;
			}			
		}
		
		
		private void UpdateReflectionData()
		{
			// Refreshes when the view is gone but a model is still cached, or when the view's
			// model differs from the cached one; otherwise the cached reflection data is reused.
			if(modelView == null && model!=null || modelView!=null && model!=modelView.model)
			{
				model = modelView!=null?modelView.model:null;
				fieldInfo = null;
				propertyInfo = null;
				methodInfo = null;
				
				if(model!=null && !string.IsNullOrEmpty(propertyName))
				{
					Type current_type = model.GetType();
					
					BindingFlags flag  = BindingFlags.Public|BindingFlags.Instance;
					fieldInfo = current_type.GetField(propertyName,flag);
					
					if(fieldInfo == null)
					{
						propertyInfo = current_type.GetProperty(propertyName,flag);					
					}
					
					// This also runs after a field was found, since propertyInfo stays null then;
					// GetPropertyValue still checks the field first.
					if(propertyInfo == null)
					{						
						Type[] parameters = new Type[0];
						methodInfo = current_type.GetMethod(propertyName,flag,null,parameters,null);					
					}
				}
			}
		}			
	}
}
