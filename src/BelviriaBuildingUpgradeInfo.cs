/*
 * Holds the parts of a timed panel that follows a building: heading, labels and a fill bar.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBuildingUpgradeInfo : MonoBehaviour
{
    public BelviriaObjectFollowTarget followTarget;

    public TextMeshProUGUI headLabel;

    public TextMeshProUGUI upgradeLabel;

    public TextMeshProUGUI timeLabel;

    public Image timeBar;
}
