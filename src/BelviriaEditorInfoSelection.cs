/*
 * Shows or hides a panel of OK, cancel, sell and rotate buttons; Activate sets the sell button's
 * visibility, and the OK button's interactability is switched separately.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class BelviriaEditorInfoSelection : MonoBehaviour
{
    public Button okBtn;
    public Button cancelBtn;

    public Button sellBtn;
    public Button rotateBtn;

    public void Activate(bool editorMode = false, HGC.ShopSubCategory buildingSubCategory = HGC.ShopSubCategory.Shops)
    {
        // Sell appears only when editorMode is true and the building is Decor; the defaults, false
        // and Shops, hide it.
        if (editorMode && buildingSubCategory == HGC.ShopSubCategory.Decor)
        {
            sellBtn.gameObject.SetActive(true);
        }
        else
        {
            sellBtn.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void ActivateOKButton()
    {
        okBtn.interactable = true;
    }

    public void DeactivateOKButton()
    {
        okBtn.interactable = false;
    }
}
