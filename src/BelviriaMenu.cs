/*
 * Keeps a static list of open menus and a stack of screen objects hidden as menus opened. Activate
 * pushes and hides the covered object, registers the menu and runs the in-animation. Deactivate
 * re-shows and pops that object, unregisters the menu, restarts main-controller animation once no
 * menu is left, and runs the out-animation. freezeEscapeBtn stays raised until AnimateInComplete
 * or DeactivateComplete runs, so an override of AnimateIn or AnimateOut that never reaches them
 * leaves it raised.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaMenu : MonoBehaviour
{
    /// <summary>
    /// Oldest first; each menu adds itself in Activate and removes itself in Deactivate.
    /// </summary>
    public static List<BelviriaMenu> activeMenus = new List<BelviriaMenu>();
    /// <summary>
    /// A stack whose last entry is the object hidden by the latest menu that covered one.
    /// </summary>
    public static List<GameObject> lastDeactivateGO = new List<GameObject>();

    public static bool IsActive { get { return activeMenus.Count > 0; } }
    public static bool HasActiveMenu(BelviriaMenu menu) 
    {
        for (int i = 0, iMax = activeMenus.Count; i < iMax; i++)
        {
            if (menu == activeMenus[i])
                return true;
        }

        return false;
    }

    public static BelviriaMenu GetActiveMenu(BelviriaMenuResourcesRef.MenuName menuName) 
    {
        for (int i = 0, iMax = activeMenus.Count; i < iMax; i++)
        {
            if (activeMenus[i].resourceMenuName == menuName)
                return activeMenus[i];
        }

        return null;
    }

    /// <summary>
    /// Clearing the hidden-object stack first means the closing menus re-show nothing. Menus close
    /// oldest first until offset remain: with three open and offset 1, the two oldest close and the
    /// newest stays. Deactivate itself removes each menu from the list.
    /// </summary>
    public static void RemoveAllActiveMenu(int offset = 0)
    {
        lastDeactivateGO.Clear();
        while (activeMenus.Count > offset)
        {
            BelviriaMenu menu = activeMenus[0];
            menu.Deactivate();
            activeMenus.Remove(menu);
        }
    }

    public bool IsInited;
    public GraphicRaycaster raycaster;
    private bool hasHiddenGO;

    public static bool freezeEscapeBtn = false;
    public static bool freezeMainController = false;
    public BelviriaMenuResourcesRef.MenuName resourceMenuName;
    public bool IsLoadFromResource;
    public bool IsFreezeMainController = false;

    public virtual void Init() 
    {
        IsInited = true;
    }

    public virtual void Activate(GameObject lastActiveGO, bool animate = true) 
    {
        freezeEscapeBtn = true;

        // Lets Deactivate pop the stack only if this menu pushed onto it.
        hasHiddenGO = lastActiveGO != null;
        if (lastActiveGO != null)
            lastDeactivateGO.Add(lastActiveGO);
        gameObject.SetActive(true);

        // With a null lastActiveGO nothing is pushed, yet any existing top entry is still set
        // inactive.
        DeactivateLastGO();
        
        if (IsFreezeMainController && !BelviriaGameData.fromGameplay)
        {
            freezeMainController = true;

            if (BelviriaMainController.core != null)
            {
                BelviriaMainController.core.PauseAllAnimation();
            }
        }

        activeMenus.Add(this);
        if (!IsInited) Init();

        if (animate)
            AnimateIn();
        else
            freezeEscapeBtn = false;

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }

    protected virtual void AnimateIn() 
    {
        AnimateInComplete();
    }

    protected virtual void AnimateInComplete()
    {
        freezeEscapeBtn = false;
    }

    protected virtual void DeactivateLastGO() 
    {
        int lastDeactivateGOCnt = lastDeactivateGO.Count;
        if (lastDeactivateGOCnt > 0)
        {
            lastDeactivateGO[lastDeactivateGOCnt - 1].SetActive(false);
        }
    }

    public virtual void Deactivate()
    {
        //active last GO
        int lastDeactivateGOCnt = lastDeactivateGO.Count;
        if (hasHiddenGO && lastDeactivateGOCnt > 0)
        {
            lastDeactivateGO[lastDeactivateGOCnt - 1].SetActive(true);
            lastDeactivateGO.RemoveAt(lastDeactivateGOCnt - 1);
        }
        hasHiddenGO = false;

        if (activeMenus.Contains(this))
            activeMenus.Remove(this);

        // InitAnimation runs whenever the last menu closes, whether or not the controller was
        // frozen.
        if (activeMenus.Count == 0) 
        {
            if (freezeMainController && !BelviriaGameData.fromGameplay)
            {
                freezeMainController = false;
            }

            if (BelviriaMainController.core != null)
            {
                BelviriaMainController.core.InitAnimation();
            }
        }

        freezeEscapeBtn = true;
        AnimateOut();

        if (BelviriaResource.core != null)
            BelviriaResource.core.PlayCancelSFX();
    }

    protected virtual void AnimateOut()
    {
        DeactivateComplete();
    }

    protected virtual void DeactivateComplete() 
    {
        freezeEscapeBtn = false;

        // Scene-placed menus are only hidden; resource-loaded ones are destroyed through
        // BelviriaMenuResourcesRef and the flag is reset.
        if (!IsLoadFromResource)
            gameObject.SetActive(false);
        else
        {
            IsLoadFromResource = false;
			BelviriaMenuResourcesRef.core.DeactivateMenu(resourceMenuName);
        }
    }


}
