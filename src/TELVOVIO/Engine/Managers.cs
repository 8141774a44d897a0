/*
 * A singleton whose Awake first moves each child Singleton that is not marked m_dontDestroyOnLoad
 * under a separate holder object, then runs the base singleton setup. When a Managers object that
 * is not the live instance is destroyed, its children are reparented under the live instance and
 * their behaviours are re-enabled.
 */
using UnityEngine;
using System.Collections.Generic;


namespace TELVOVIO.Engine
{
	public class Managers : Singleton<Managers>
	{
		protected override void Awake() {
			MoveDestroyableChild();
			base.Awake();
		}
		protected void MoveDestroyableChild() {
			// Children are collected first because reparenting during the foreach would change the
			// transform list being enumerated.
			List<Transform> child_objects = new List<Transform>();
			foreach (Transform child in transform) {
				Singleton instance = child.GetComponent<Singleton>();
				if(instance!=null && !instance.m_dontDestroyOnLoad) {
					child_objects.Add(instance.transform);
				}

			}
			// The holder is looked up by name before one is created, so repeated calls reuse a
			// single holder.
			if(child_objects.Count>0) {
				GameObject holder = GameObject.Find("Managers Destroyable [DreamCatcher]");
				if(holder==null) {
					holder = new GameObject("Managers Destroyable [DreamCatcher]");
				}
				foreach(Transform child in child_objects) {
					child.parent = holder.transform;
				}
			}
		}

		public override void OnDestroy() {
			base.OnDestroy();

			// Runs only for a copy that is not the live instance, so that its children move to the
			// instance instead of being destroyed with it.
			if(Managers.Instance!=this) {
				//copy all childrens
				List<Transform> children = new List<Transform>();
				foreach (Transform child in transform) {
					children.Add(child);
				}
				
				foreach(Transform child in children) {
					child.parent = Managers.Instance.transform;
					//reenable monobehaviour (if any)
					MonoBehaviour[] mono_behaviours = child.GetComponents<MonoBehaviour>();
					for(int i=0; i<mono_behaviours.Length; i++) {
						if(mono_behaviours[i]) {
							mono_behaviours[i].enabled = true;
						}
					}
				}
			}

		}
	}
}
