using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View references only. BelviriaNotificationBroadcastMgr fills and animates this item.
/// </summary>
public class BelviriaNotificationBroadcastItem : MonoBehaviour
{
    public Image bg;
    public TextMeshProUGUI labelText;
    public Transform rootPanel;
}
