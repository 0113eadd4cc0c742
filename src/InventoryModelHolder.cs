/*
 * Shows three neighbouring inventory slots as a carousel: the slot at centerPosition and the slots
 * on each side of it. Each occupied slot gets an ItemRenderer rig, and the rig's camera draws that
 * item's icon model into a new render texture shown in the slot's RawImage. Start subscribes the
 * rebuild to InventoryManager's inventoryUpdatedEvent, so each inventory change redraws all three
 * slots. The next and previous keys move centerPosition one step and redraw only if it changed.
 * Each rebuild also writes the centre item into invManager.heldItem, so this carousel decides
 * which item the player holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryModelHolder : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first holder to wake; a later holder leaves it pointing at the first.
    /// </summary>
    static InventoryModelHolder instance;
    InventoryManager invManager;

    /// <summary>
    /// Index into invManager.currentInventory of the middle slot; the side slots are this index
    /// minus and plus one. Start sets it to 1, so with a single item that item shows on the left
    /// and the centre is empty.
    /// </summary>
    public int centerPosition;

    public RawImage centerImage;

    public RawImage leftImage;
    public RawImage rightImage;

    public GameObject itemPanel;

    public Text leftItemAmount;
    public Text centerItemAmount;
    public Text rightItemAmount;

    public GameObject rendererParent;

    /// <summary>
    /// Items in the three shown slots, replaced on each rebuild; null when that slot's index falls
    /// outside the inventory.
    /// </summary>
    InventoryItem leftItem;
    InventoryItem centerItem;
    InventoryItem rightItem;

    public static InventoryModelHolder Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
        }
        else
        {
            instance = this;
        }
    }

    void Start()
    {
        // The manager's singleton must already exist here; the stored reference is used again to
        // unsubscribe in OnDestroy.
        invManager = InventoryManager.Instance;

        centerPosition = 1;

        // Drawn once before subscribing, so the starting inventory shows even if no update event
        // ever fires.
        UpdateVisualsForInventory();

        invManager.inventoryUpdatedEvent += InventoryUpdated;
    }

    private void OnDestroy()
    {
        // Unsubscribes so the manager stops calling back into a destroyed holder.
        invManager.inventoryUpdatedEvent -= InventoryUpdated;
    }

    void InventoryUpdated()
    {
        UpdateVisualsForInventory();
    }

    void Update()
    {
        // The else-if allows at most one step per frame, so pressing both keys only moves toward
        // lower indices.
        if (InputManager.Instance.CheckKeyDown("Inventory Next"))
        {
            MoveLeft();
        }
        else if (InputManager.Instance.CheckKeyDown("Inventory Previous"))
        {
            MoveRight();
        }
    }

    public void UpdateVisualsForInventory()
    {
        // Runs before any rig is made, so only this call's rigs stay under rendererParent. Their
        // render textures are destroyed with them.
        foreach (Camera rendererCamera in rendererParent.GetComponentsInChildren<Camera>())
            Destroy(rendererCamera.targetTexture);
        Util.DeleteChildGameObject(rendererParent, "NONE");

        // For example, centerPosition 3 reads slots 2, 3 and 4; any index outside the list gives
        // null.
        leftItem = GetItemFromSlot(centerPosition - 1);
        centerItem = GetItemFromSlot(centerPosition);
        // The held item follows the centre slot and is null whenever the centre is empty.
        invManager.heldItem = centerItem;
        rightItem = GetItemFromSlot(centerPosition + 1);

        // All three images are switched on first; each empty slot below switches its own image off
        // again.
        leftImage.gameObject.SetActive(true);
        centerImage.gameObject.SetActive(true);
        rightImage.gameObject.SetActive(true);

        // Counts and the panel start hidden; a count shows only for a stack of two or more, and
        // the panel shows if at least one slot holds an item.
        leftItemAmount.gameObject.SetActive(false);
        centerItemAmount.gameObject.SetActive(false);
        rightItemAmount.gameObject.SetActive(false);
        itemPanel.SetActive(false);

        if (leftItem != null)
        {
            itemPanel.SetActive(true);
            // Each rig is parented under rendererParent so the next rebuild finds it and destroys
            // it together with its render texture.
            GameObject itemRenderer1 = Instantiate(Util.getOtherPrefab("ItemRenderer"), rendererParent.transform);
            itemRenderer1.transform.Translate(new Vector3(0, 0, 0));

            GameObject rendererCamera1 = null;
            // 256 by 256 colour texture with a 24-bit depth buffer; it becomes the slot's image
            // and is released at the next rebuild through the camera's targetTexture.
            RenderTexture renderTexture1 = new RenderTexture(256, 256, 24, RenderTextureFormat.ARGB32);

            // Only direct children of the rig are searched; if several are named
            // ItemRendererCamera, the last one wins.
            foreach (Transform child in itemRenderer1.transform)
            {
                if (child.name == "ItemRendererCamera")
                {
                    rendererCamera1 = child.gameObject;
                }
            }

            // Without a camera child the texture is never attached to the camera or to the image.
            if (rendererCamera1 != null)
            {
                rendererCamera1.GetComponent<Camera>().targetTexture = renderTexture1;
                leftImage.texture = renderTexture1;
            }

            // The icon model comes from the item's ItemIconName and is placed under the rig, so it
            // is destroyed along with the rig.
            Instantiate(Util.getInventoryIconModel(leftItem.ItemIconName), itemRenderer1.transform);

            // An amount of 1 shows no number, while an amount of 5 shows "5".
            if (leftItem.amount >= 2)
            {
                leftItemAmount.gameObject.SetActive(true);
                leftItemAmount.text = leftItem.amount.ToString();
            }
            else
            {
                leftItemAmount.gameObject.SetActive(false);
            }
        }
        else
        {
            leftImage.gameObject.SetActive(false);
        }

        if (centerItem != null)
        {
            itemPanel.SetActive(true);
            GameObject itemRenderer2 = Instantiate(Util.getOtherPrefab("ItemRenderer"), rendererParent.transform);
            // The three rigs sit 0, 20 and 40 units apart on y, so each one occupies its own place
            // in the scene.
            itemRenderer2.transform.Translate(new Vector3(0, 20, 0));

            GameObject rendererCamera2 = null;
            RenderTexture renderTexture2 = new RenderTexture(256, 256, 24, RenderTextureFormat.ARGB32);

            foreach (Transform child in itemRenderer2.transform)
            {
                if (child.name == "ItemRendererCamera")
                {
                    rendererCamera2 = child.gameObject;
                }
            }

            if (rendererCamera2 != null)
            {
                rendererCamera2.GetComponent<Camera>().targetTexture = renderTexture2;
                centerImage.texture = renderTexture2;
            }

            Instantiate(Util.getInventoryIconModel(centerItem.ItemIconName), itemRenderer2.transform);

            if (centerItem.amount >= 2)
            {
                centerItemAmount.gameObject.SetActive(true);
                centerItemAmount.text = centerItem.amount.ToString();
            }
            else
            {
                centerItemAmount.gameObject.SetActive(false);
            }
        }
        else
        {
            centerImage.gameObject.SetActive(false);
        }

        if (rightItem != null)
        {
            itemPanel.SetActive(true);
            GameObject itemRenderer3 = Instantiate(Util.getOtherPrefab("ItemRenderer"), rendererParent.transform);
            itemRenderer3.transform.Translate(new Vector3(0, 40, 0));

            GameObject rendererCamera3 = null;
            RenderTexture renderTexture3 = new RenderTexture(256, 256, 24, RenderTextureFormat.ARGB32);

            foreach (Transform child in itemRenderer3.transform)
            {
                if (child.name == "ItemRendererCamera")
                {
                    rendererCamera3 = child.gameObject;
                }
            }

            if (rendererCamera3 != null)
            {
                rendererCamera3.GetComponent<Camera>().targetTexture = renderTexture3;
                rightImage.texture = renderTexture3;
            }

            Instantiate(Util.getInventoryIconModel(rightItem.ItemIconName), itemRenderer3.transform);

            if (rightItem.amount >= 2)
            {
                rightItemAmount.gameObject.SetActive(true);
                rightItemAmount.text = rightItem.amount.ToString();
            }
            else
            {
                rightItemAmount.gameObject.SetActive(false);
            }
        }
        else
        {
            rightImage.gameObject.SetActive(false);
        }
    }

    void MoveLeft()
    {
        // Stops at index 0; the early return skips the rebuild when the position didn't change.
        if (centerPosition != 0)
        {
            centerPosition -= 1;
        }
        else
        {
            return;
        }
        UpdateVisualsForInventory();
    }

    void MoveRight()
    {
        // The upper bound is the last index, so with 4 items centerPosition can reach at most 3.
        if (centerPosition < invManager.currentInventory.Count - 1)
        {
            centerPosition += 1;
        }
        else
        {
            return;
        }
        UpdateVisualsForInventory();
    }

    InventoryItem GetItemFromSlot(int slotID)
    {
        // Checks both ends of the range and returns null, which UpdateVisualsForInventory treats
        // as an empty slot.
        if (invManager.currentInventory.Count > slotID && slotID >= 0)
        {
            return invManager.currentInventory[slotID];
        }
        else
        {
            return null;
        }
    }
}
