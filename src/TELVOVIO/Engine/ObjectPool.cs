/*
 * Keeps inactive copies of prefabs for reuse, so objects need not be instantiated and destroyed
 * over and over. Awake registers each configured prefab and fills its list with
 * defaultBufferrAmount clones. Entries are matched by GameObject name, so every clone is renamed
 * to its prefab's name. GetObjectForType takes the first stored copy or instantiates a new one
 * when the list is empty. PoolObject deactivates an object and puts it back under the container.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace TELVOVIO.Engine
{
	/// <summary>
	/// Object pool manager to instantiate some object for which we know these type in advance.
	/// </summary>
	[Manager]
	public class ObjectPool : Singleton<ObjectPool> {
		[Serializable]
		public class PoolObj
		{
			public string prefabName;
			public GameObject prefab;
			public List<GameObject> poolList;
		}
		[Serializable]
		public class ObjectPrefab {
			public GameObject prefab;
			public int defaultBufferrAmount = 3;
		}
		public ObjectPrefab[] objectPrefabs;
		
		private List<PoolObj> pooledObjects;
		protected GameObject containerObject;

		protected override void Awake()
		{
			base.Awake();

			containerObject = new GameObject("ObjectPool");
			pooledObjects = new List<PoolObj>(objectPrefabs.Length);

			for(int i=0; i<objectPrefabs.Length; i++) {
				ObjectPrefab prefab = objectPrefabs[i];
				AddNewType(prefab.prefab);

				for(int j=0; j<prefab.defaultBufferrAmount; j++) {
					GameObject clone = Instantiate(prefab.prefab) as GameObject;
					clone.name = prefab.prefab.name;
					PoolObject(clone);
				}
			}
		}

		/// <summary>
		/// Duplicate names are not checked; lookups only ever reach the first entry with a given
		/// name.
		/// </summary>
		public void AddNewType(GameObject p_prefab)
		{
			PoolObj newBufferItem = new PoolObj();
			
			newBufferItem.prefabName = p_prefab.name;
			newBufferItem.prefab = p_prefab;
			newBufferItem.poolList = new List<GameObject>();
			
			pooledObjects.Add(newBufferItem);
		}
		
		/// <summary>
		/// Returns null for an unregistered name; reused objects are reactivated but stay parented
		/// to the container.
		/// </summary>
		public GameObject GetObjectForType(string objectType)
		{
			for (int i = 0; i < pooledObjects.Count; ++i)
			{
				if (pooledObjects[i].prefabName == objectType)
				{
					if (pooledObjects[i].poolList.Count > 0)
					{
						GameObject pooledObject = pooledObjects[i].poolList[0];
						pooledObjects[i].poolList.RemoveAt(0);
						pooledObject.SetActive(true);
						return pooledObject;
					}
					
					// Fresh instances are named like the prefab, so PoolObject can take them back
					// later.
					GameObject newObject = Instantiate(pooledObjects[i].prefab) as GameObject;
					newObject.name = pooledObjects[i].prefabName;
					return newObject;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns false and leaves the object alone when no entry has its name.
		/// </summary>
		public bool PoolObject(GameObject obj)
		{
			for (int i = 0; i < pooledObjects.Count; ++i)
			{
				if (pooledObjects[i].prefabName == obj.name)
				{
					obj.SetActive(false);
					obj.transform.parent = containerObject.transform;
					pooledObjects[i].poolList.Add(obj);
					return true;
				}
			}
			
			return false;
		}
	}
}
