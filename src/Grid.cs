/*
 * Holds the playfield as a width-by-height matrix of Item references, plus a per-ItemType index
 * and a running count, all sized from Settings in Awake; the grid is optionally moved to sit under
 * a UI widget. Filling is driven by target ratios: GenerateNextStep, Reset and the FillRatio
 * setter call FillToPercentage, which adds random items into free cells or removes random items
 * that are not Detective.CurrentItemType. Items report back through InsertInGrid and RemoveItem.
 * Static Item events drive m_internalCounter, so the grid can raise OnReady after the first fill
 * animates in and OnDrainEnd after GameOver clears the board. The static state events keep their
 * subscribers until ResetEvents clears them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TELVOVIO.Engine;

/// <summary>
/// This class is a grid containing items.
/// it is able to automatically fill itself up over tine.
/// </summary>
public class Grid : Singleton<Grid>
{ 
    /// <summary>
    /// Indexed [first][second], with the first index in 0..m_width-1 and the second in
    /// 0..m_height-1; a null cell is free.
    /// </summary>
    private Item[][] m_matrix;
    /// <summary>
    /// Per-type lists that mirror the matrix; AddItem and RemoveItem keep these lists, m_itemsCount
    /// and the matrix in step.
    /// </summary>
    private Dictionary<ItemType, List<Item>> m_items;
    /// <summary>
    /// Fill step counter: 0 before the first step and -1 after GameOver. While it is 0, AddItem
    /// passes each item a fill rank so the insertions animate in sequence.
    /// </summary>
    private int m_currentStep;

    private int m_stepsToFill;
    private int m_itemsCount;
    private int m_width;
    private int m_height;
    private float m_startFillPercentage;
    public GameObject m_gridUI;
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
		m_width = Settings.Get().Grid.Width;
		m_height = Settings.Get().Grid.Height;
		m_startFillPercentage = Settings.Get().Grid.StartFillPercentage;
		m_stepsToFill = Settings.Get().Grid.StepsToFill;
		m_currentStep = 0;
		
		m_matrix = new Item[m_width][];
		for (int i = 0; i < m_width; i++)
        {
			m_matrix[i] = new Item[m_height];
		}
		
		m_items = new Dictionary<ItemType, List<Item>>();
		// Every enum value gets a list up front, so indexing m_items with any defined ItemType,
		// None included, finds a list.
		ItemType[] values = (ItemType[])System.Enum.GetValues(typeof(ItemType));
		foreach (ItemType it in values)
        {
			m_items[it] = new List<Item>();
		}

        if (m_gridUI)
        {
            // Projects the widget's position through the NGUI camera to screen space and back into
            // world coordinates, so the grid centre lines up with the UI frame; z is zeroed to
            // keep the grid on the world plane.
            UIRoot root = UIRoot.list[0];
            if (root == null)
                return;

            Transform cameraTransform = root.transform.FindChild("Camera");
            Camera uiCamera = cameraTransform != null ? cameraTransform.GetComponent<Camera>() : null;
            if (uiCamera == null)
                return;

            Vector3 screenPosition = uiCamera.WorldToScreenPoint(m_gridUI.transform.position);
            Vector3 worldPosition = CasualUtilities.ScreenWorldUtilities.ScreenToWorld(screenPosition);
            worldPosition.z = 0f;
            transform.position = worldPosition;
        }
    }

    public void GameOver(ItemType p_type)
    {
        // Locks input on every item and sets the step to -1, so any later AddItem uses the Spawn
        // effect.
        Item.AllLocked = true;
        m_currentStep = -1;
        Item.OnDestroyed += DrainProgression;
        // Number of destruction events to wait for before OnDrainEnd; e.g. Count 40 and
        // RemainingToFind 3 gives 37, and DrainProgression counts it down.
        m_internalCounter = Count - Detective.RemainingToFind;
        RaiseGrideStateEvent(OnDrainStart);
        for (int i = 0; i < m_width; i++)
        {
            for (int j = 0; j < m_height; j++)
            {
                // Each removed cell passes i * m_height + j as its rank, which Item.Remove turns
                // into a staggered EmptyGrid delay; e.g. with height 6, cell (2,3) gets rank 15.
                if (m_matrix[i][j] != null && m_matrix[i][j].Type != p_type)
                    m_matrix[i][j].Remove(true, i * m_height + j);
            }
        }
        CasualUtilities.SoundManager.Instance.Play("GameOver", false);
    }
    
    public int Capacity
    {
        get { return m_width* m_height; }
    }

    public int Count
    {
        get { return m_itemsCount; }
    }
    /// <summary>
    /// Fraction of occupied cells, from 0 to 1; the setter stores nothing and instead adds or
    /// removes items through FillToPercentage.
    /// </summary>
    public float FillRatio
    {
        get
        {
            return (float)Count / Capacity;
        }
        set { FillToPercentage(value); }
    }
    
    public Item RandomItem(ItemType exclude = ItemType.None)
    {
        Item result;
        // Returns null when no item outside the excluded type exists; this check is what lets the
        // retry loop below always find a match.
        if (Count - CountItemType(exclude) <= 0)
            return null;
        do
        {
           result = m_matrix[UnityEngine.Random.Range(0, m_width)][UnityEngine.Random.Range(0, m_height)];
        } while (result == null || (result != null && exclude == result.Type));
        return result;
    }
    public bool HasItemsOfType(ItemType p_type)
    {
        return m_items[p_type] != null && m_items[p_type].Count > 0;
    }
    public int CountItemType(ItemType p_type)
    {
        return !HasItemsOfType(p_type) ? 0 : m_items[p_type].Count;
    }
    private int m_internalCounter = -1;
    public void GenerateNextStep(bool firstStep = false)
    {
        // The target ratio grows linearly from m_startFillPercentage to 1 over m_stepsToFill
        // steps; e.g. start 0.4 with 6 steps gives 0.4 + 3 * 0.1 = 0.7 at step 3.
        this.FillRatio = m_startFillPercentage + (m_currentStep * ((1f - m_startFillPercentage) / m_stepsToFill));
        m_currentStep++;
        // On the first step, FillProgression is subscribed and the counter is set to the items
        // just added, so OnReady fires once that many OnInserted events arrive.
        if (firstStep)
        {
            Item.OnInserted += FillProgression;
            m_internalCounter = Count;
            RaiseGrideStateEvent(OnInit);
        }
        else
            RaiseGrideStateEvent(OnStepUp);
    }
    public void Reset()
    {
        // Step 1 makes later AddItem calls use the Spawn effect rather than the ranked fill
        // animation; setting FillRatio adds or removes items back to the start ratio.
        m_currentStep = 1;
        FillRatio = m_startFillPercentage;
    }

    private void AddItem()
    {
        // A full grid raises OnFull instead of spawning; the free-cell search below ends only when
        // a free cell exists.
        if (Count >= Capacity)
        {
            RaiseGrideStateEvent(OnFull);
            return;
        }

		int index = UnityEngine.Random.Range(0, Settings.Get().Items.AvailableItems.Count);
		GameObject prefab = Settings.Get().Items.AvailableItems[index];
    
        GameObject spawnedItem = Instantiate(prefab) as GameObject;


        // Retries random cells until a free one is found; the capacity check above guarantees at
        // least one.
        int row, column;
        do
        {
            row = UnityEngine.Random.Range(0, m_width);
            column = UnityEngine.Random.Range(0, m_height);
        } while (m_matrix[row][column] != null);

		Item spawnedItemComponent = spawnedItem.GetComponent<Item>();
		m_matrix[row][column] = spawnedItemComponent;


		// While m_currentStep is 0, the rank is the count before this item, so each initial item
		// starts later than the previous one; afterwards -1 selects the Spawn effect.
		spawnedItemComponent.InsertInGrid(row, column, true, m_currentStep > 0 ? -1 : Count);

        m_items[spawnedItemComponent.Type].Add(spawnedItemComponent);

        m_itemsCount++;
        if (Count >= Capacity)
            RaiseGrideStateEvent(OnFull);
    }

    public void RemoveItem(Item item)
    {
        // Called from Item.Remove, it clears the cell recorded on the item, so the item's row and
        // column must still match where InsertInGrid put it.
        m_matrix[item.row][item.column] = null;

        m_items[item.Type].Remove(item);
        m_itemsCount--;
        if (Count <= 0)
            RaiseGrideStateEvent(OnEmpty);
    }
    
    public List<Item> GetAllItemsOfType(ItemType p_itemType)
    {
        if (!HasItemsOfType(p_itemType))
            return new List<Item>();
        // Returns a copy, so callers can remove items while iterating without changing the index.
        return m_items[p_itemType].GetRange(0, m_items[p_itemType].Count);
    }

    public Vector3 IndexToPosition(int x, int y)
    {
        // Centres the whole grid on this transform: the total size is n cells plus n-1 gaps, and
        // cell x sits x gaps plus x+0.5 cells from the left edge. E.g. width 3, cell 60 and
        // spacing 4 give size 188, and cell 1 lands at -94 + 4 + 90 = 0 from the centre. Screens
        // with aspect 1.5 or more add 10 to each cell, matching the scale Item.Awake uses.
        Vector2 size = default(Vector2);
        int extraSize = 0;
        if (Camera.main.aspect >= 1.5)
            extraSize = 10;

        Vector2 itemSize = new Vector2(Settings.Get().Items.Size.x + extraSize, Settings.Get().Items.Size.y + extraSize);
        Vector2 spacing = Settings.Get().Grid.CellSpacing;

        size.x = m_width * itemSize.x + (m_width - 1) * spacing.x;
        size.y = m_height * itemSize.y + (m_height - 1) * spacing.y;

		Vector2 cellToCell = new Vector2(x * spacing.x, y * spacing.y);

		Vector2 cellCenterOffset = new Vector2((x + 0.5f) * itemSize.x, (y + 0.5f) * itemSize.y);

        return new Vector3(transform.position.x - size.x * 0.5f + cellToCell.x + cellCenterOffset.x,
                    transform.position.y - size.y * 0.5f + cellToCell.y + cellCenterOffset.y,
                    -1f);
	}

    public void FillToPercentage(float newFillRatio)
    {
        float difference = newFillRatio - FillRatio;
        // Changes within one cell's worth of ratio are ignored; e.g. capacity 50 ignores
        // differences up to 0.02.
        if (Mathf.Abs(difference) <= (1f / Capacity))
            return;

        if (difference > 0)
        {
            // Adds floor(difference * Capacity) items; the bound uses the local difference, so
            // adding items does not change it. E.g. capacity 50 going from 0 to 0.5 adds 25.
            for (int i = 0; i < Mathf.FloorToInt(difference * Capacity); i++)
            {
                AddItem();
            }
        }
        else
        {
            // Removal never picks Detective.CurrentItemType, so the loop stops early when only
            // items of that type remain; each Remove lowers Count through RemoveItem.
            while (FillRatio > newFillRatio)
            {
                Item item = RandomItem(Detective.CurrentItemType);
                if (item == null)
                    break;
                item.Remove();
            }
        }
    }

    public Item[] this[int p_row]
    {
        // Exposes the live inner array for a first-index value, not a copy.
        get { return m_matrix[p_row]; }
    }

    public List<Item> Items
    {
        get
        {
            // Builds a new list in matrix order on every call.
            List<Item> ItemsList = new List<Item>();
            for (int i = 0; i < m_width; i++)
            {
                for (int j = 0; j < m_height; j++)
                {
                    if (m_matrix[i][j] != null)
                        ItemsList.Add(m_matrix[i][j]);
                }
            }
            return ItemsList;
        }
    }

    public static event GridStateHandler OnInit;
    public static event GridStateHandler OnReady;
    public static event GridStateHandler OnFull;
    public static event GridStateHandler OnEmpty;
    public static event GridStateHandler OnDrainStart;
    public static event GridStateHandler OnDrainEnd;
    public static event GridStateHandler OnStepUp;

    public delegate void GridStateHandler();

    public static void RaiseGrideStateEvent(GridStateHandler p_handler)
    {
        // The null check covers events with no subscribers.
        if (p_handler != null)
            p_handler();
    }

    private void FillProgression(Item p_inserted)
    {
        // Counts down once per OnInserted and raises OnReady when the counter reaches 0 or below.
        --m_internalCounter;
        if (m_internalCounter <= 0)
            RaiseGrideStateEvent(OnReady);
    }
    private void DrainProgression(Item p_destroyed)
    {
        // Counts down once per OnDestroyed after GameOver and raises OnDrainEnd when the counter
        // reaches 0 or below.
        --m_internalCounter;
        if (m_internalCounter <= 0)
            RaiseGrideStateEvent(OnDrainEnd);
    }

    public static void ResetEvents()
    {
        // Static events outlive the Grid instance, so every subscriber is dropped here, e.g.
        // before a new round.
        OnInit = null;
        OnReady = null;
        OnFull = null;
        OnEmpty = null;
        OnDrainStart = null;
        OnDrainEnd = null;
        OnStepUp = null;
    }
}
