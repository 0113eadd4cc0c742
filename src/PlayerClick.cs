/*
 * Casts a ray each frame from the player's camera along its forward direction, up to
 * maxReachDistance. On a "Use Item" press, a hit on an ItemPickup gives its item once. A hit on
 * fertile land instead plants the held seed, but only in spring, and removes one of that item from
 * the inventory. On other frames the ray tracks hovering: a man-made hedge, mushroom or seed block
 * makes a one-unit seed item and stores the block. A later "Pickup Plant" press adds that item,
 * resets the plot beneath the plant so it needs planting again, and destroys the plant. The hover
 * fields carry state from frame to frame, and the pickup check reads them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerClick : MonoBehaviour
{
    Camera cam;
    public VoxelBlockType seedToPlant = VoxelBlockType.SeedOne;
    /// <summary>
    /// Ray length in world units, used both for using items and for hover detection.
    /// </summary>
    public float maxReachDistance = 2.5f;

    /// <summary>
    /// Set by the hover branch and read by "Pickup Plant". They persist between frames until a ray
    /// meets some other block or nothing, or until a pickup happens.
    /// </summary>
    bool hoveringOnPlant;
    InventoryItem itemToGive;
    GameObject hoveredPlant;

    // Start is called before the first frame update
    private void Start()
    {
        itemToGive = null;
        // The ray's origin and direction come from this first camera found on the object or its
        // children.
        cam = GetComponentInChildren<Camera>();
    }

    // Update is called once per frame
    public void Update()
    {
        if (InputManager.Instance.CheckKeyDown("Use Item"))
        {
            RaycastHit hit;
            if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, maxReachDistance))
            {
                // Tagged pickups are handled before any voxel check; a tagged collider without an
                // ItemPickup component does nothing.
                if (hit.collider.CompareTag("ItemPickup"))
                {
                    Debug.Log("Hit itempickup");
                    ItemPickup itemPickup = hit.collider.gameObject.GetComponent<ItemPickup>();
                    // alreadyTaken is set before the item is added, so each pickup gives its item
                    // only once until the next time-period change clears the flag.
                    if (itemPickup != null && itemPickup.itemToGive != null && !itemPickup.alreadyTaken)
                    {
                        itemPickup.alreadyTaken = true;
                        InventoryManager.Instance.AddItem(itemPickup.itemToGive);
                    }
                }
                else
                {
                    // Only the hit collider's own object is checked for a VoxelBlock.
                    VoxelBlock block = hit.collider.transform.GetComponent<VoxelBlock>();

                    if (block != null)
                    {
                        Debug.Log("We hit voxel block type: " + block.BlockType);

                        //hit land
                        if (block.BlockType == VoxelBlockType.FertileLand)
                        {
                            FertileLandVoxelBlock fertileLandBlock = block.GetComponent<FertileLandVoxelBlock>();
                            if (fertileLandBlock != null)
                            {
                                //planting
                                if (InventoryManager.Instance != null && InventoryManager.Instance.holdingItem())
                                {
                                    InventoryItem seed = InventoryManager.Instance.GetHeldItem();
                                    if (seed.isSeed)
                                    {
                                        //can only place seeds in spring
                                        if (TimeManager.Instance.currentPeriod == TimePeriods.Spring)
                                        {
                                            // A plot that already has a seed is skipped, so no
                                            // item is used up.
                                            if (!fertileLandBlock.getsSeed)
                                            {
                                                fertileLandBlock.GetSeed(seed.seedBlock, true);
                                                // Removes one unit by item name, so a stack of 3
                                                // seeds drops to 2.
                                                InventoryManager.Instance.RemoveItem(seed.ItemName, 1);
                                            }
                                        }
                                        else
                                        {
                                            // Shows the error text; hideErrorMessage hides it 0.5
                                            // s later, and each wrong-season attempt starts its
                                            // own timer.
                                            if (MainMenuManagerUI.Instance != null)
                                            {
                                                MainMenuManagerUI.Instance.errorMessageText.gameObject.SetActive(true);
                                                StartCoroutine(hideErrorMessage());
                                            }
                                            Debug.Log("Trying to plant in wrong period!");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            RaycastHit hit;
            if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, maxReachDistance))
            {
                VoxelBlock block = hit.collider.transform.GetComponent<VoxelBlock>();
                if (block != null)
                {
                    if (block.BlockType == VoxelBlockType.HedgeOne)
                    {
                        // Only man-made blocks can be picked up, and only while the menu UI exists
                        // to show the prompt.
                        if (MainMenuManagerUI.Instance != null && block.ManMade)
                        {
                            MainMenuManagerUI.Instance.pickupVoxelText.gameObject.SetActive(true);

                            // A fresh one-unit item is built each hovered frame. It is marked as a
                            // seed whose seedBlock matches the hovered block, so it can be planted
                            // again on fertile land.
                            InventoryItem item = new InventoryItem();
                            item.amount = 1;
                            item.isSeed = true;
                            item.ItemIconName = "HedgeOneItemPivot";
                            item.ItemName = "Autumn Hedge";
                            item.seedBlock = VoxelBlockType.HedgeOne;

                            itemToGive = item;
                            hoveredPlant = block.gameObject;
                            hoveringOnPlant = true;
                        }
                    }
                    else if (block.BlockType == VoxelBlockType.MushroomOne)
                    {
                        if (MainMenuManagerUI.Instance != null && block.ManMade)
                        {
                            MainMenuManagerUI.Instance.pickupVoxelText.gameObject.SetActive(true);

                            InventoryItem item = new InventoryItem();
                            item.amount = 1;
                            item.isSeed = true;
                            item.ItemIconName = "MushroomOneItemPivot";
                            item.ItemName = "Red Mushroom";
                            item.seedBlock = VoxelBlockType.MushroomOne;

                            itemToGive = item;
                            hoveredPlant = block.gameObject;
                            hoveringOnPlant = true;
                        }
                    }
                    else if (block.BlockType == VoxelBlockType.SeedOne)
                    {
                        if (MainMenuManagerUI.Instance != null && block.ManMade)
                        {
                            MainMenuManagerUI.Instance.pickupVoxelText.gameObject.SetActive(true);

                            InventoryItem item = new InventoryItem();
                            item.amount = 1;
                            item.isSeed = true;
                            item.ItemIconName = "SeedOneItemPivot";
                            item.ItemName = "Conifer Tree";
                            item.seedBlock = VoxelBlockType.SeedOne;

                            itemToGive = item;
                            hoveredPlant = block.gameObject;
                            hoveringOnPlant = true;
                        }
                    }
                    else
                    {
                        // Any other block, or a ray that hits nothing, clears the hover.
                        if (MainMenuManagerUI.Instance != null)
                        {
                            MainMenuManagerUI.Instance.pickupVoxelText.gameObject.SetActive(false);
                        }
                        hoveringOnPlant = false;
                    }
                }
                else
                {
                    if (MainMenuManagerUI.Instance != null)
                    {
                        MainMenuManagerUI.Instance.pickupVoxelText.gameObject.SetActive(false);
                    }
                    hoveringOnPlant = false;
                }
            }
            else
            {
                if (MainMenuManagerUI.Instance != null)
                {
                    MainMenuManagerUI.Instance.pickupVoxelText.gameObject.SetActive(false);
                }
                hoveringOnPlant = false;
            }
        }

        // Works from the stored hover, so it acts on the plant hovered in the most recent frame
        // where "Use Item" wasn't pressed.
        if (InputManager.Instance != null && InputManager.Instance.CheckKeyDown("Pickup Plant") && hoveringOnPlant)
        {
            InventoryManager.Instance.AddItem(itemToGive);
            hoveringOnPlant = false;

            // The plot's FertileLandVoxelBlock is looked up on the plant's grandparent, two levels
            // above the plant. Clearing its seed flags and switching its top lets the plot be
            // planted again.
            FertileLandVoxelBlock fertileLand = hoveredPlant.transform.parent.parent.gameObject.GetComponent<FertileLandVoxelBlock>();
            fertileLand.getsSeed = false;
            fertileLand.runtimeHasSeedSpawned = false;
            fertileLand.SwitchToNeedsPlantingTop();

            // The plant is removed after its item has been added and its plot reset.
            Destroy(hoveredPlant);
            MainMenuManagerUI.Instance.pickupVoxelText.gameObject.SetActive(false);
        }
    }

    IEnumerator hideErrorMessage()
    {
        // Half a second is how long the wrong-season error stays visible.
        yield return new WaitForSeconds(0.5f);
        MainMenuManagerUI.Instance.errorMessageText.gameObject.SetActive(false);
    }
}
