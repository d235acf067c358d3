/*
 * Shows one farm seed offer: icon, name, description with harvest time, and gold price. The buy
 * button is enabled only when the selected player has enough gold and has reached the seed's
 * unlock level. Clicks pass the row data to OnBuyItemTriggered.
 */
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using static HGC;
using TMPro;
using PathologicalGames;

public class BelviriaFarmSeedCellViewData
{
    public SOFarmSeedData data;
}

public class BelviriaFarmSeedCellView : EnhancedScrollerCellView
{
    public Transform graphic;
    public Image bg;
    public Image img;

    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI itemDescriptionText;

    public Button buyButton;
    public Image buyIcon;
    public TextMeshProUGUI buyPriceText;
    public BelviriaFarmSeedCellViewData cellData;
    public OnBuyItemTriggeredDelegate OnBuyItemTriggered;
    /// <summary>
    /// Builder reused across SetData calls and created on the first one.
    /// </summary>
    StringBuilder shopDesc;
    private SpawnPool gamePool;

    public void SetData(BelviriaFarmSeedCellViewData _data)
    {
        if (gamePool == null)
            gamePool = PoolManager.Pools["Game"];

        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        int playerLvl = (int)player.level;

        cellData = _data;
        SOFarmSeedData seedData = cellData.data;
        double priceValue = seedData.goldPrice;
        int unlockLevel = seedData.unlockAtLevel;

        img.sprite = seedData.icon;
        img.SetNativeSize();
        itemNameText.text = seedData.seedName;
        if (shopDesc != null)
        {
            shopDesc.Clear(true);
        }
        else
        {
            shopDesc = new StringBuilder();
        }
        shopDesc.Append(seedData.seedDesc);
        // The harvest time is appended below the seed description after a blank line.
        shopDesc.Append("\n\nHarvest Time : " + BelviriaMath.GetSmartElapsedWithTimeFormat(seedData.harvestTime, true));

        // The builder is emptied again after use, so it holds no text between calls.
        itemDescriptionText.text = shopDesc.ToString();
        shopDesc.Clear(true);

        bool canBuy = true;

        //display button can buy or disable it
        if((float)player.golds < priceValue || playerLvl < unlockLevel)
        {
            canBuy = false;
        }

        if(canBuy)
            buyButton.interactable = true;
        else
            buyButton.interactable = false;
            

        // The price is written as the raw double and then passed through the money formatting
        // extension.
        buyPriceText.text = priceValue + "";
        buyPriceText.ConvertToMoneyFormat();
    }

    public void OnItemClicked()
    {
        if (OnBuyItemTriggered != null)
        {
            OnBuyItemTriggered(cellData);
        }
    }

    public delegate void OnBuyItemTriggeredDelegate(BelviriaFarmSeedCellViewData value);
}
