/*
 * Keeps the player's inventory as a list of named item stacks in one scene-wide instance. On
 * enable the list is rebuilt from copies of startingItems. AddItem merges amounts into entries
 * with the same name or appends a copy, and RemoveItem lowers or deletes entries. Each of these
 * changes raises inventoryUpdatedEvent so listeners can refresh. heldItem is stored apart from the
 * list and is not touched by these methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class InventoryItem
{
    public string ItemName = "NONE";
    public string ItemIconName = "NONE";
    public int amount;

    public bool isSeed;
    public VoxelBlockType seedBlock;

    public bool isFruit;  /// Seed crops held here that are the crop, probably for place and drop features

    public bool isTool;   /// Item is a tool
    public ToolType toolType;


    public Sprite GetItemIcon()
    {
        return Util.getItemIcon(ItemIconName);
    }

    /// <summary>
    /// A shallow MemberwiseClone, which is enough here because every field is a string, number,
    /// bool or enum, so changing the copy's amount leaves the source unchanged.
    /// </summary>
    public InventoryItem Copy()
    {
        return (InventoryItem)MemberwiseClone();
    }
}

public class InventoryManager : MonoBehaviour
{

    private static InventoryManager instance;
    public static InventoryManager Instance
    {
        get { return instance; }
    }

    public InventoryItem heldItem;

    public List<InventoryItem> startingItems = new List<InventoryItem>();
    public List<InventoryItem> currentInventory = new List<InventoryItem>();

    private void Awake()
    {
        // A second InventoryManager destroys its own game object, so Instance keeps pointing at
        // the first one.
        if (instance != null && instance != this)
        {
            Debug.Log("Destrying game object from InventoryManager script");
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }


    /////Event stuff
    public event InventoryUpdatedAction inventoryUpdatedEvent;
    public delegate void InventoryUpdatedAction();

    /// <summary>
    /// Runs on every enable, so re-enabling the component throws away the current items and
    /// restores the starting set.
    /// </summary>
    private void OnEnable()
    {
        CreateInventory();

    }


    /// <summary>
    /// Listeners are notified twice: once with an empty list from ClearInventory, then again after
    /// the copies are added.
    /// </summary>
    public void CreateInventory()
    {
        ClearInventory();

        foreach (InventoryItem item in startingItems)
        {
            // Copies, so later amount changes leave startingItems as they were.
            currentInventory.Add(item.Copy());
        }

        if (inventoryUpdatedEvent != null)
            inventoryUpdatedEvent();
    }

    public void ClearInventory()
    {
        if (currentInventory != null)
        {
            currentInventory.Clear();
        }
        if (inventoryUpdatedEvent != null)
            inventoryUpdatedEvent();
    }

    public bool holdingItem()
    {
        if (heldItem != null)
            return true;
        return false;
    }

    public InventoryItem GetHeldItem()
    {
        return heldItem;
    }

    /// <summary>
    /// Merging is by ItemName only, so other fields of the incoming item are ignored when a stack
    /// already exists; the incoming object itself is never stored.
    /// </summary>
    public void AddItem(InventoryItem item)
    {

        if (hasItem(item.ItemName))
        {
            foreach (InventoryItem i in currentInventory)
            {
                if (i.ItemName == item.ItemName)
                {
                    i.amount += item.amount;
                }
            }
        }
        else
            currentInventory.Add(item.Copy());

        if (inventoryUpdatedEvent != null)
            inventoryUpdatedEvent();
    }

    public void RemoveItem(string ItemName, int amountToRemove = 1)
    {
        Debug.Log("Removing Item!");
        if (hasItem(ItemName))
        {
            Debug.Log("t1");
            for (int i = 0; i < currentInventory.Count; i++)
            {
                var item = currentInventory[i];
                if (item.ItemName == ItemName)
                {
                    Debug.Log("t2");
                    // For example, a stack of 3 minus 1 becomes 2, while a stack of 1 minus 1 is
                    // removed from the list.
                    if ((item.amount - amountToRemove) == 0)
                    {
                        Debug.Log("t3");
                        currentInventory.RemoveAt(i);
                    }
                    else
                    {
                        Debug.Log("t4");
                        currentInventory[i].amount = item.amount - amountToRemove;
                    }
                }
            }
        }

        if (inventoryUpdatedEvent != null)
            inventoryUpdatedEvent();
    }

    public bool hasItem(string itemName)
    {
        bool returnValue = false;
        foreach (InventoryItem i in currentInventory)
        {
            if (i.ItemName == itemName)
            {
                returnValue = true;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Returns the live list entry rather than a copy, so changing its amount changes the inventory
    /// without raising the event.
    /// </summary>
    public InventoryItem getItem(string itemName)
    {
        if (hasItem(itemName))
        {
            foreach (InventoryItem i in currentInventory)
            {
                if (i.ItemName == itemName)
                {
                    return i;
                }
            }
        }
        return null;
    }

}
