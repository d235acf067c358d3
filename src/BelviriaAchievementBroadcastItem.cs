using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View references only. BelviriaAchievementBroadcastMgr fills and animates this item.
/// </summary>
public class BelviriaAchievementBroadcastItem : MonoBehaviour {
    public Image bg;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI labelText;
    public Image icon;
    public Transform rootPanel;
}
