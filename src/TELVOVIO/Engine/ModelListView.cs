/*
 * Keeps one child view per item of the models sequence, each cloned from itemPrototype. Update
 * rebuilds only when the models reference changes. It reuses existing clones in order, creates new
 * ones when the sequence is longer, destroys extras from the end, names each view by its index and
 * fires onUpdate. Disabling destroys all clones and clears prevModels, so the list is rebuilt when
 * re-enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace TELVOVIO.Engine
{
	public class ModelListView : BaseMonoBehaviour
	{
		public IEnumerable models;
		public IEnumerable prevModels;
		public GameObject itemPrototype;
		
		[System.NonSerialized] List<GameObject> views;
		
		[HideInInspector] public List<EventDelegate> onUpdate = new List<EventDelegate>();
		

		public ModelListView() {
			views = new List<GameObject>();
		}



		public void Start()
		{
			itemPrototype.SetActive(false);
		}

		public void Update()
		{
			// Only a new reference triggers a rebuild; changing the contents of the same
			// collection does not.
			if(models != prevModels)
			{
				Transform trans = transform;
				
				UIWidget widget = itemPrototype.GetComponent<UIWidget>();

				// Anchor targets are cleared on the prototype before cloning, so new clones carry
				// no anchor targets.
				widget.leftAnchor.target = null;
				widget.rightAnchor.target = null;
				widget.bottomAnchor.target = null;
				widget.topAnchor.target = null;

				if(models!=null)
				{
					int index = 0;
					foreach(object model in models)
					{				
						if(index>=views.Count)
						{
							GameObject go = Instantiate(itemPrototype) as GameObject;
							go.transform.parent = trans;
							go.transform.position = Vector3.zero;
							go.transform.localScale = Vector3.one;
							views.Add(go);
						}
						
						// Items that are not a Model assign null to their view.
						views[index].GetComponent<ModelView>().model = model as Model;
						// D4 zero-pads the index, e.g. 7 becomes 0007, so names sort in list
						// order.
						views[index].name = index.ToString("D4");
						views[index].SetActive(true);						
						index++;
					}
					
					while(index<views.Count)
					{
						Destroy(views[views.Count-1]);
						views.RemoveAt(views.Count-1);
					}
				}
				else
				{
					foreach(GameObject view in views)
					{
						Destroy(view);
					}					
					views.Clear();
				}
				
				EventDelegate.Execute(onUpdate);				
			}
			
			prevModels = models;
		}
		
		public void OnDisable()
		{
			foreach(GameObject view in views)
			{
				Destroy(view);
			}					
			prevModels = null;
			views.Clear();
		}
	}
}
