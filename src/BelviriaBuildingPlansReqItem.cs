/*
 * A row for one required item in a building plan. The diamond and craft clicks pass this row to
 * whichever delegate is assigned, and do nothing when none is. The tooltip shows only while the
 * pointer is held down.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBuildingPlansReqItem : MonoBehaviour
{
    /// <summary>
    /// Both delegates receive the row itself, so one handler can serve many rows and read itemData
    /// or diamondPrice from it.
    /// </summary>
    public delegate void OnCraftClickTriggeredDelegate(BelviriaBuildingPlansReqItem value);
    public delegate void OnDiamondClickTriggeredDelegate(BelviriaBuildingPlansReqItem value);

    public Transform graphic;

    public Image item;
    public TextMeshProUGUI itemName;
    public TextMeshProUGUI itemReqStatus;

    public Button buyBtn;
    public TextMeshProUGUI buyBtnText;
    public float diamondPrice;
    public Image buyImg;
    public Image checkImg;
    public Image uncheckedImg;

    public Image quantBar;
    public SOItemData itemData;
    public Button craftBtn;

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
    /// The tooltip is hidden on both enable and disable, so a tooltip left open when the row was
    /// hidden never shows on return.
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
