/*
 * Represents one object in a grid cell: Awake picks a random skin, scales the sprite and collider
 * to the configured item size and applies a random rotation. Grid places items with InsertInGrid
 * and takes them out through Remove, which unregisters from Grid first and then either destroys
 * the object at once or plays a configured Effect that destroys it when the effect ends.
 * AnimateWithEffect tracks one pending effect at a time; while it runs, Clickable is false, and
 * the end callbacks restore it only if the finished effect is still the pending one. Static events
 * report insertion, spawn, removal and destruction.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// an Item is a small game object that takes place inside a grid.
/// it has the shape of a square, has a size NxN, and anchors itself to the grid. 
/// it can change its sprite between rendering and is characterized by a type
/// </summary>
public class Item : MonoBehaviour
{
    //The item type
    public ItemType m_type;

    //The possible skins to display to the user
    public List<Sprite> m_skins;

    public string m_singularDescLocaKey;
    public string m_pluralDescLocaKey;
    
    public ItemType Type { get { return m_type; } }
    /// <summary>
    /// Matrix indices set by InsertInGrid; Grid.RemoveItem uses them to clear the cell.
    /// </summary>
    public int row { get; set; }
    public int column { get; set; }
    public bool Clickable { get; private set; }
    /// <summary>
    /// Static, so the value is shared by every item; Grid.GameOver sets it.
    /// </summary>
    public static bool AllLocked { get; set; }
    public static float ZLayer = -1;
    public string SingularDesc
    {
        get
        {
            // Falls back to an empty string when the key is missing from the localization table.
            return !TELVOVIO.Engine.LocalizationManager.Instance.HasKey(m_singularDescLocaKey) ?
                string.Empty : TELVOVIO.Engine.LocalizationManager.Get(m_singularDescLocaKey);
        }
    }
    public string PluralDesc
    {
        get
        {
            return !TELVOVIO.Engine.LocalizationManager.Instance.HasKey(m_pluralDescLocaKey) ?
                string.Empty : TELVOVIO.Engine.LocalizationManager.Get(m_pluralDescLocaKey);
        }
    }

    /// <summary>
    /// The effect currently driving this item; end callbacks compare against it to ignore effects
    /// that were replaced.
    /// </summary>
    private Effect m_pendingEffect;

    void Awake()
    {
        Clickable = false;
        //We randomly select a skin
		int index = UnityEngine.Random.Range(0, m_skins.Count);
		
		//We set the sprite of the game object to display
        SpriteRenderer renderer = gameObject.renderer as SpriteRenderer;
        if (renderer)
        {
            renderer.sprite = m_skins[index];
            Vector3 spriteSize = renderer.sprite.bounds.size;
            Vector3 targetSize;
            // Screens with aspect 1.5 or more add 10 to each side, matching Grid.IndexToPosition.
            // The scale is target size over sprite size, e.g. a target of 70 over a 1.4-unit
            // sprite gives 50.
            if (Camera.main.aspect >= 1.5)
            {
                targetSize = new Vector3(Settings.Get().Items.Size.x + 10, Settings.Get().Items.Size.y + 10, 1);
            }
            else
            {
                targetSize = new Vector3(Settings.Get().Items.Size.x, Settings.Get().Items.Size.y, 1);
            }
            transform.localScale = new Vector3(targetSize.x / spriteSize.x, targetSize.y / spriteSize.y, 1);
        }

        BoxCollider2D boxCol = gameObject.collider2D as BoxCollider2D;
        if(boxCol)
        {
			// The collider size comes from the skin's unscaled bounds times ColliderScaleFactor,
			// and the transform scale then applies on top of it.
			boxCol.size = Vector3.Scale(m_skins[index].bounds.size, Settings.Get().Items.ColliderScaleFactor);
        }
		
		// Picks one of 360 / RotationStep orientations; e.g. step 90 gives 0, 90, 180 or 270
		// degrees.
		int alea = UnityEngine.Random.Range(0, 360 / Settings.Get().Items.RotationStep);

		transform.Rotate(new Vector3(0, 0, alea * Settings.Get().Items.RotationStep));
		
    }
    
    public void InsertInGrid(int row, int column, bool animated = true, int rank = -1)
    {
        Vector3 pOffset = Grid.Instance.IndexToPosition(row, column);

        this.transform.parent = Grid.Instance.gameObject.transform;
        this.transform.position = pOffset;
        this.row = row;
        this.column = column;

        // A rank of 0 or more plays FillGrid delayed by rank * Delay and ends with OnInserted; a
        // negative rank plays Spawn and ends with OnSpawned. Without animation, the item is
        // clickable at once and no event is raised.
        if (animated)
        {
            if (rank >= 0)
            {
            	EffectsSettings.EffectDescriptor desc = Settings.Get().Effects.FillGrid;
            	AnimateWithEffect(desc.Effect, ItemInserted, desc.Duration, rank * desc.Delay);
            }
            else
            {
				EffectsSettings.EffectDescriptor desc = Settings.Get().Effects.Spawn;
				AnimateWithEffect(desc.Effect, ItemSpawned, desc.Duration);
            }
        }
        else
        {
            Clickable = true;
        }
    }
    public void Remove(bool animated = true, int finalRemoveRank = -1)
    {
        // Unregisters from Grid before any animation, so Count and the matrix change immediately
        // even though the object lives until the effect ends.
        Grid.Instance.RemoveItem(this);

        // Only a removal without a final rank, of the type currently searched for, plays Found;
        // GameOver passes ranks, so its removals use EmptyGrid.
        bool detective = finalRemoveRank == -1 && (Type == Detective.CurrentItemType);
        
        if (animated)
        {
            // The collider is switched off so the item cannot be clicked again while it animates
            // out.
            Collider2D collider = GetComponent<Collider2D>();
            if (collider != null)
            {
                collider.enabled = false;
            }
            if (detective)
            {
				EffectsSettings.EffectDescriptor desc = Settings.Get().Effects.Found;
				AnimateWithEffect(desc.Effect, DestroyItem, desc.Duration);
                
                if (desc.LabelPrefab != null)
                {
					CreateFloatingLabel(desc.LabelPrefab);
                }
                
                RaiseItemStateEvent(OnRemoved, this);
            }
            else
            {
				EffectsSettings.EffectDescriptor desc = Settings.Get().Effects.EmptyGrid;
				AnimateWithEffect(desc.Effect, DestroyItem, desc.Duration, finalRemoveRank * desc.Delay);
                RaiseItemStateEvent(OnRemoved, this);
            }
        }
        else
        {
            // Without animation, only OnDestroyed is raised, not OnRemoved.
            DestroyItem(null);
        }
    }

    public void MissClicked()
    {
        // HACK: Used an effect to tint the sprite red and to shake it to make sure the item is not disabled anymore.
		EffectsSettings.EffectDescriptor desc = Settings.Get().Effects.MissClick;
		AnimateWithEffect(desc.Effect, AnimationEnded, desc.Duration);
		
        if (desc.LabelPrefab != null)
        {
			CreateFloatingLabel(desc.LabelPrefab);
		}
    }
	
	private void AnimationEnded(Effect p_effect = null)
    {
        // Each end callback unsubscribes itself first, because the Effect component stays on the
        // object and a later AnimateWithEffect call may reuse it.
        if (p_effect != null)
            p_effect.EffectEnded -= AnimationEnded;
        if (m_pendingEffect == p_effect)
        {
            m_pendingEffect = null;
            Clickable = true;
        }
    }
    
    private void DestroyItem(Effect p_effect = null)
    {
        if (p_effect != null)
            p_effect.EffectEnded -= DestroyItem;
        
        RaiseItemStateEvent(OnDestroyed, this);
        Destroy(gameObject);
    }

    private void ItemInserted(Effect p_effect = null)
    {
        if (p_effect != null)
            p_effect.EffectEnded -= ItemInserted;
        if (m_pendingEffect == p_effect)
        {
            m_pendingEffect = null;
            Clickable = true;
            RaiseItemStateEvent(OnInserted, this);
        }
    }
    private void ItemSpawned(Effect p_effect = null)
    {
        if (p_effect != null)
            p_effect.EffectEnded -= ItemSpawned;
        if (m_pendingEffect == p_effect)
        {
            m_pendingEffect = null;
            Clickable = true;
            RaiseItemStateEvent(OnSpawned, this);
        }
    }

    private void AnimateWithEffect(EffectID effectID, Effect.EffectEventHandler p_callback = null, float duration = -1, float delay = -1)
    {
        string effectName = Effect.Identify(effectID);
        // An empty name, or the base name "Effect", means there is no effect to play, so the
        // callback runs at once with null.
        if (effectName == null || effectName.Length <= 0 || effectName == "Effect")
        {
            if (p_callback != null)
                p_callback(null);
            return;
        }

        // In the effects shown, Stop calls OnEffectEnded while the old effect is still pending, so
        // its callback completes before the new effect replaces it.
        if (m_pendingEffect != null)
        {
            m_pendingEffect.Stop();
        }

        // Reuses an effect component already on the object and adds one only if it is missing; if
        // none can be added, the method returns without running the callback.
        Effect effect = gameObject.GetComponent(effectName) as Effect;
        if (!effect)
        {
            effect = gameObject.AddComponent(effectName) as Effect;
            if (!effect)
                return;
        }

        Clickable = false;
        m_pendingEffect = effect;
        if (p_callback != null)
            m_pendingEffect.EffectEnded += p_callback;
        m_pendingEffect.Play(iTween.Hash(
                                "duration", duration,
                                "delay", delay));
    }

    private void CreateFloatingLabel(GameObject labelPrefab)
    {
        // Labels are parented to the first NGUI root; a prefab without a FloatingLabel is
        // destroyed straight away.
        UIRoot root = UIRoot.list[0];
        if (root == null)
            return;
        
        GameObject labelGo = NGUITools.AddChild(root.gameObject, labelPrefab);

        if (labelGo != null)
        {
            FloatingLabel label = labelGo.GetComponent<FloatingLabel>();
            if (!label)
            {
                DestroyImmediate(labelGo);
                return;
            }
            
            label.LinkToItem(this);
        }
    }
    
    public static event ItemEventHandler OnInserted;
    public static event ItemEventHandler OnSpawned;

    public static event ItemEventHandler OnRemoved;
    public static event ItemEventHandler OnDestroyed;

    public delegate void ItemEventHandler(Item p_item);

    public static void RaiseItemStateEvent(ItemEventHandler p_handler, Item instance)
    {
        // Invokes the handler only when it has subscribers.
        if (p_handler != null)
            p_handler(instance);
    }

    public static void ResetEvents()
    {
        // Static events outlive items, so every subscriber is dropped here.
        OnInserted = null;
        OnSpawned = null;
        OnRemoved = null;
        OnDestroyed = null;
    }
}
