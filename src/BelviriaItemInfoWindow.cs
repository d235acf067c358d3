/*
 * Unity component with no fields or behaviour, only an empty constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BelviriaItemInfoWindow : MonoBehaviour
{
    public BelviriaItemInfoWindow()
    { 
    }
}
