/*
 * A row for one item required by an upgrade. The diamond and craft button handlers forward this
 * row to their delegate only when one is assigned. The tooltip appears while the pointer is down
 * and is cleared whenever the row is enabled or disabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBuildingUpgradeReqItem : MonoBehaviour
{
    /// <summary>
    /// Passing the row lets a shared handler read its itemData and diamondPrice.
    /// </summary>
    public delegate void OnCraftClickTriggeredDelegate(BelviriaBuildingUpgradeReqItem value);
    public delegate void OnDiamondClickTriggeredDelegate(BelviriaBuildingUpgradeReqItem value);

    public Transform graphic;

    public Image item;
    public TextMeshProUGUI itemName;
    public TextMeshProUGUI itemReqStatus;

    public Button buyBtn;
    public TextMeshProUGUI buyBtnText;
    public Button craftBtn;
    public float diamondPrice;
    public Image buyImg;
    public Image checkImg;

    public Image quantBar;
    public SOItemData itemData;

    public OnDiamondClickTriggeredDelegate OnDiamondClickTriggered;
    public OnCraftClickTriggeredDelegate OnCraftClickTriggered;

    public GameObject toolTip;

    public void OnDiamondClicked()
    {
        if (OnDiamondClickTriggered != null)
        {
            OnDiamondClickTriggered(this);
        }
    }

    public void OnCraftClicked()
    {
        if (OnCraftClickTriggered != null)
        {
            OnCraftClickTriggered(this);
        }
    }

    public void OnItemClicked()
    {
    }


    /// <summary>
    /// Hiding on both enable and disable means a pointer released while the row was inactive cannot
    /// leave the tooltip stuck open.
    /// </summary>
    void OnEnable()
    {
        toolTip.SetActive(false);
    }
    void OnDisable()
    {
        toolTip.SetActive(false);
    }
    public void OnPointerDown()
    {
        toolTip.SetActive(true);
    }
    public void OnPointerUp()
    {
        toolTip.SetActive(false);
    }
}
