/*
 * Lays out booster icons as one centred row or column inside an NGUI widget, found through a
 * cached lookup of the scene object named "BoosterListUI". LinkBoostersManager forwards each
 * booster the manager adds to AddBooster, which builds a sprite button with a trigger collider and
 * a BoosterUI and then reparents the booster under it. AddAchatBooster appends an existing object
 * instead. Both of these only raise a dirty flag, and Update redoes the layout at most once per
 * frame while the flag is set. Because of ExecuteInEditMode, the same layout also runs in the
 * editor.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace CasualUtilities
{
	[ExecuteInEditMode]
	public class BoosterListUI : MonoBehaviour
	{
		private static BoosterListUI _instance;

		protected bool m_markedAsChanged;

		protected UIWidget m_widgetComponent;

		public static BoosterListUI Instance
		{ 
			get
			{
				// On first use this searches the scene by name; if no such object exists, Find
				// returns null and the GetComponent call throws.
				if(_instance!=null) return _instance; 

				_instance = GameObject.Find("BoosterListUI").GetComponent<BoosterListUI>();  
				return _instance;
			}
		}

		public bool HorizontalList;

		public UIAtlas BoostersAtlas;

		protected List<GameObject> m_boosterIcons = new List<GameObject>();
		public int ListItemWidth = 50;
		public int ListItemHeight = 50;
		public int ListItemSpacing = 15;

		
		#region MonpBehaviour implementation

		public void Awake ()
		{
			// Starts dirty, so the first Update sizes the widget even when there are no icons.
			m_markedAsChanged = true;
		}

		public void Start()
		{
			// The layout methods use this without a null check, so the object needs a UIWidget;
			// Update runs only after Start, so it is set before the first layout.
			m_widgetComponent = gameObject.GetComponent<UIWidget>();
		}
		
		public void Update()
		{
			if(m_markedAsChanged == true)
			{
				if(HorizontalList == false){VerticalUpdateListUI();}else{HorizontalUpdateListUI();}
				m_markedAsChanged=false;
			}
		}
		
		#endregion
	
		public void LinkBoostersManager(BoostersManager p_manager)
		{
			// Only additions are forwarded; removals from the manager are not reflected here.
			p_manager.BoosterAdded += AddBooster;
		}

		protected BoosterUI CreateBoosterUI()
		{	
			// Create icon widget
			UISprite boosterIconWidget = NGUITools.AddChild<UISprite>(gameObject);
			
			if(m_widgetComponent != null){
				// Draws each icon one depth level above the list's own widget.
				boosterIconWidget.depth = m_widgetComponent.depth + 1;
			}
			
			// Setup icon size
			boosterIconWidget.width = ListItemWidth;
			boosterIconWidget.height = ListItemHeight;
						
			// Create and setup button component of the widget.
			UIButton buttonCompnent = boosterIconWidget.gameObject.AddComponent<UIButton>();
			
			buttonCompnent.tweenTarget = buttonCompnent.gameObject;
			buttonCompnent.duration = 0.2f;
			buttonCompnent.defaultColor = Color.white;
			buttonCompnent.hover = Color.white;
			buttonCompnent.pressed = Color.white;
			buttonCompnent.disabledColor = Color.white;
			
			BoxCollider2D collider = buttonCompnent.gameObject.AddComponent<BoxCollider2D>();
			collider.isTrigger = true;
			// The collider matches the item size, so the clickable area equals the icon.
			collider.size = new Vector2(ListItemWidth, ListItemHeight);
			collider.center = Vector2.zero;
			
			BoosterUI boosterUI = buttonCompnent.gameObject.AddComponent<BoosterUI>();
			// Setting a component's name renames its GameObject.
			boosterUI.name = "BoosterUI";

			return boosterUI;
		}
	
		public virtual void AddBooster(Booster booster)
		{
			BoosterUI boosterUI = CreateBoosterUI();
			
			// Link booster hierarchically
			booster.transform.parent = boosterUI.transform;
			booster.transform.localPosition = Vector3.zero;
			// Relies on BoosterUI having found the UIButton in its Awake, which runs during
			// AddComponent when the object is active.
			boosterUI.RegisterBooster(booster, BoostersAtlas, ListItemWidth, ListItemHeight);
			
			// Register widget internally.
			m_boosterIcons.Add(boosterUI.gameObject);
			
			// Say to the is that it must update the display on each frame prior to rendering.
			m_markedAsChanged=true;
		}

		public void AddAchatBooster(GameObject btnAchat)
		{
			btnAchat.transform.parent = transform;
			// Scale is reset so the list's own scale does not leave the reparented object
			// distorted.
			btnAchat.transform.localScale = new Vector3(1f, 1f, 1f);
			btnAchat.transform.localPosition = Vector3.zero;
			
			// Register widget internally.
			m_boosterIcons.Add(btnAchat);
			
			// Say to the is that it must update the display on each frame prior to rendering.
			m_markedAsChanged=true;
		}
		
		public void RemoveAchatsBooster(int indexMin)
		{
			// Destroys the objects at indexes indexMin through 2, then drops every list entry from
			// indexMin to the end.
			for (int i = indexMin; i < 3; i++) 
			{
				GameObject.Destroy(m_boosterIcons[i]);
			}
			while(m_boosterIcons.Count > indexMin)
			{
				m_boosterIcons.RemoveAt(indexMin);	
			}
		}

		protected void VerticalUpdateListUI()
		{
			// Calculate total height of all icons.	
			int totalHeight = GetListTotalHeight();
			// With 3 items of height 50 and spacing 15, the total is 180 and posY starts at 90.
			// The items get y = 25-90 = -65, then 0, then 65, so the column is centred and the
			// first item is lowest.
			float posY = totalHeight * 0.5f;
			
			// Update widget frame sizes.
			m_widgetComponent.width = ListItemWidth;
			m_widgetComponent.height = totalHeight;
			if(totalHeight > 0)
			{
				foreach(GameObject icon in m_boosterIcons)
				{
					// Each icon's centre is half an item below the running edge; the edge then
					// advances by one item plus the spacing.
					icon.transform.localPosition = new Vector3(0,  (ListItemHeight * 0.5f) - posY, 0);
					posY -= ListItemHeight + ListItemSpacing;
				}	
			}	
			m_widgetComponent.MarkAsChanged();
		}
		
		protected void HorizontalUpdateListUI()
		{	
			// Calculate total width of all icons.	
			int totalWidth= GetListTotalWidth();
			float posX = totalWidth * 0.5f;
			
			// Update widget frame sizes.
			m_widgetComponent.height = ListItemHeight;
			m_widgetComponent.width = totalWidth;		
			if(totalWidth > 0)
			{	
				foreach(GameObject icon in m_boosterIcons)
				{
					// Same stepping as the vertical layout along x, so the first item is leftmost.
					icon.transform.localPosition = new Vector3((ListItemWidth * 0.5f) - posX, 0, 0);
					posX -= ListItemWidth + ListItemSpacing;
				}
			}					
		}
		
		private int GetListTotalHeight()
		{
			if(m_boosterIcons.Count <= 0){return 0;}
			// For example, 4 items of height 50 with spacing 15 give 3*15 + 4*50 = 245.
			return ((m_boosterIcons.Count - 1) * ListItemSpacing) + (m_boosterIcons.Count * ListItemHeight);
		}
		
		private int GetListTotalWidth()
		{
			if(m_boosterIcons.Count <= 0){return 0;}
			return ((m_boosterIcons.Count - 1) * ListItemSpacing) + (m_boosterIcons.Count * ListItemWidth);
			
		}
		
		public void MarkAsChanged()
		{
			m_markedAsChanged = true;
		}
	}
}
