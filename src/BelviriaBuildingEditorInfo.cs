/*
 * Holds the labels for a building's info panel that follows a target.
 */
using TMPro;
using UnityEngine;

public class BelviriaBuildingEditorInfo : MonoBehaviour
{
    public BelviriaObjectFollowTarget followTarget;

    public TextMeshProUGUI buildingInfo;

    public TextMeshProUGUI levelInfo;
}
