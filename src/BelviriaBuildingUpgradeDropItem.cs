/*
 * A slot for an item dropped by an upgrade. It has a padlock overlay, a quantity badge, and a
 * tooltip that shows only while pressed and is hidden on enable and disable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaBuildingUpgradeDropItem : MonoBehaviour
{
    public Transform graphic;

    public Image bg;
    public Image item;
    public TextMeshProUGUI itemName;
    public Image padLockImg;
    public SOItemData itemData;
    public GameObject toolTip;

    public Transform quantityTF;
    public TextMeshProUGUI quantityText;

    public int quantity;

    public void SetLocked(bool cond)
    {
        padLockImg.gameObject.SetActive(cond);
    }

    /// <summary>
    /// The badge is hidden for zero or negative values, but the text is still set. For example, 0
    /// hides the badge while its text reads "0".
    /// </summary>
    public void SetQuantity(int value)
    {
        quantity = value;
        quantityTF.gameObject.SetActive(value > 0);
        quantityText.text = value.ToString();
    }

    public void OnItemClicked()
    {
    }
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
