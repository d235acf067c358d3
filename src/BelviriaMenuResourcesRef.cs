/*
 * Loads menu prefabs by name from Resources, instantiates them on a camera, and tracks the live
 * instances so they can be queried and destroyed. Each MenuName maps through its enum string both
 * to a prefab path under resourcePath and, in menuTypeDict, to a component type. That type is what
 * the active-instance records are matched on. ActivateMenu adds a record, DeactivateMenu removes
 * the oldest record of that type and releases unused assets, and IsMenuActive and GetActiveMenu
 * search the same list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BelviriaMenuResourcesRef : MonoBehaviour
{
    /// <summary>
    /// Member names double as prefab file names: Canvas_MenuShop loads from "Menus/Canvas_MenuShop"
    /// with the default resourcePath.
    /// </summary>
    public enum MenuName
    {
        Canvas_FarmSeed,
        Canvas_MenuShop,
        Canvas_MenuBlackMarket,
        Canvas_MenuCrafting,
        Canvas_MenuUpgradeBuilding,
        Canvas_MenuHeroes,
        Canvas_MenuHeroInfo,
        Canvas_MenuFriend,
        Canvas_MenuPremiumShop,
        Canvas_MenuMailBox,
        Canvas_MenuAchievement,
        Canvas_MenuDailyReward,
        Canvas_MenuNews,
        Canvas_Inventory,
        Canvas_InventoryItemInfo,
        Canvas_MenuUpgradeEquipment,
        Canvas_MenuModifyEquipment,
        Canvas_Events,
        Canvas_MenuOptions,
        Canvas_ItemRewardPopup,
        Canvas_LevelUpDialog,
        Canvas_CouponDialog,
        Canvas_RateDialog,
        Canvas_ExitDialog,
        Canvas_MenuGacha,
        Canvas_MenuGachaScene,
        Canvas_MenuPlayerProfile,
        Canvas_MenuUnitSpawningScene
    }

    public static BelviriaMenuResourcesRef core;

    public Camera menuCamera;
    public string resourcePath = "Menus/";

    /// <summary>
    /// Keyed by the enum name string; Initialize registers every MenuName member, each to a
    /// different type.
    /// </summary>
    public Dictionary<string, System.Type> menuTypeDict = new Dictionary<string, System.Type>();

    private void Awake()
    {
        core = this;
        Initialize();
    }

    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each name can be registered only once.
    /// </summary>
    private void Initialize() 
    {

        menuTypeDict.Add(MenuName.Canvas_FarmSeed.ToString(), typeof(BelviriaFarmSeedListWindow));
        menuTypeDict.Add(MenuName.Canvas_MenuShop.ToString(), typeof(BelviriaShopMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuBlackMarket.ToString(), typeof(BelviriaBlackMarketMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuCrafting.ToString(), typeof(BelviriaCraftingMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuUpgradeBuilding.ToString(), typeof(BelviriaUpgradeBuildingMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuHeroes.ToString(), typeof(BelviriaHeroesMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuHeroInfo.ToString(), typeof(BelviriaHeroInfoMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuFriend.ToString(), typeof(BelviriaFriendMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuPremiumShop.ToString(), typeof(BelviriaPremiumShopMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuMailBox.ToString(), typeof(BelviriaMailBoxMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuAchievement.ToString(), typeof(BelviriaAchievementMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuDailyReward.ToString(), typeof(BelviriaGameDailyRewards));
        menuTypeDict.Add(MenuName.Canvas_MenuNews.ToString(), typeof(BelviriaMenuNews));
        menuTypeDict.Add(MenuName.Canvas_Inventory.ToString(), typeof(BelviriaInventoryMenu));
        menuTypeDict.Add(MenuName.Canvas_InventoryItemInfo.ToString(), typeof(BelviriaInventoryItemInfoMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuUpgradeEquipment.ToString(), typeof(BelviriaEquipmentUpgradeMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuModifyEquipment.ToString(), typeof(BelviriaEquipmentModifyMenu));
        menuTypeDict.Add(MenuName.Canvas_Events.ToString(), typeof(BelviriaMenuEvents));
        menuTypeDict.Add(MenuName.Canvas_MenuOptions.ToString(), typeof(BelviriaGameOptionsMenu));
        menuTypeDict.Add(MenuName.Canvas_ItemRewardPopup.ToString(), typeof(BelviriaRewardsMenu));
        menuTypeDict.Add(MenuName.Canvas_LevelUpDialog.ToString(), typeof(BelviriaLevelUpMenu));
        menuTypeDict.Add(MenuName.Canvas_CouponDialog.ToString(), typeof(BelviriaCouponDialog));
        menuTypeDict.Add(MenuName.Canvas_RateDialog.ToString(), typeof(BelviriaRateDialog));
        menuTypeDict.Add(MenuName.Canvas_ExitDialog.ToString(), typeof(BelviriaExitDialog));
        menuTypeDict.Add(MenuName.Canvas_MenuGacha.ToString(), typeof(BelviriaMenuGachaShop));
        menuTypeDict.Add(MenuName.Canvas_MenuGachaScene.ToString(), typeof(BelviriaGachaSceneAnimation));
        menuTypeDict.Add(MenuName.Canvas_MenuPlayerProfile.ToString(), typeof(BelviriaPlayerProfileMenu));
        menuTypeDict.Add(MenuName.Canvas_MenuUnitSpawningScene.ToString(), typeof(BelviriaSpawnUnitAnimation));
    }

    /// <summary>
    /// Record of one live instance: the type it was registered under, the scene instance, and the
    /// loaded prefab asset it came from.
    /// </summary>
    public class ActiveMenu
    {
        public System.Type type;
        public GameObject gameObject;
        public Object _object;
    }

    private List<ActiveMenu> activeMenuTypes = new List<ActiveMenu>();

    public GameObject ActivateMenu(MenuName menuName, Camera customCamera = null) 
    {
        // The indexer throws KeyNotFoundException for a name missing from the dictionary.
        System.Type menuType = menuTypeDict[menuName.ToString()];
        string path = resourcePath + "" + menuName.ToString();
        Debug.Log("Load Menu : " + path);
        // The prefab must exist at this path and carry a Canvas component on its root.
        var loadObject = Resources.Load(path, typeof(GameObject));
        Debug.Log(loadObject);
        GameObject go = (GameObject)Instantiate(loadObject);
        // Without a custom camera, the shared menuCamera renders the canvas.
        if (customCamera == null)
        {
            go.GetComponent<Canvas>().worldCamera = menuCamera;
        }
        else
        {
            go.GetComponent<Canvas>().worldCamera = customCamera;
        }

        ActiveMenu newActiveMenu = new ActiveMenu();
        newActiveMenu.type = menuType;
        newActiveMenu.gameObject = go;
        newActiveMenu._object = loadObject;

        // Opening the same menu twice adds two records; each DeactivateMenu call removes one.
        activeMenuTypes.Add(newActiveMenu);
        return go;
    }

    public void DeactivateMenu(MenuName menuName)
    {
        // Matches on the type registered for the name, so the oldest instance of that menu goes
        // first.
        for (int i = 0, iMax = activeMenuTypes.Count; i < iMax; i++)
        {
            if (activeMenuTypes[i].type == menuTypeDict[menuName.ToString()])
            {
                Destroy(activeMenuTypes[i].gameObject);
                activeMenuTypes[i].gameObject = null;
                activeMenuTypes[i]._object = null;
                activeMenuTypes[i] = null;
                activeMenuTypes.RemoveAt(i);
                // Asks Unity to unload assets nothing references any more, then forces a managed
                // collection; both run once per closed menu.
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                // Stopping after the first match keeps the loop off indexes beyond the shortened
                // list, since iMax was read before RemoveAt.
                break;
            }
        }
    }

    /// <summary>
    /// True if at least one instance of the menu is live.
    /// </summary>
    public bool IsMenuActive(MenuName menuName) 
    {
        for (int i = 0, iMax = activeMenuTypes.Count; i < iMax; i++) 
        {
            if (activeMenuTypes[i].type == menuTypeDict[menuName.ToString()])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the oldest live instance, or null.
    /// </summary>
    public GameObject GetActiveMenu(MenuName menuName) 
    {
        for (int i = 0, iMax = activeMenuTypes.Count; i < iMax; i++)
        {
            if (activeMenuTypes[i].type == menuTypeDict[menuName.ToString()])
            {
                return activeMenuTypes[i].gameObject;
            }
        }
        return null;
    }
}
