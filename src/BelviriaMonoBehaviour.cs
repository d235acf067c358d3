/*
 * Empty shared base class over MonoBehaviour for the game's components.
 */
using UnityEngine;

public class BelviriaMonoBehaviour : MonoBehaviour
{
}
