using DG.Tweening;
using MapEditor;
using UnityEngine;

/// <summary>
/// Component with no behaviour; it only marks a projectile object.
/// </summary>
public class BelviriaSkillProjectile : MonoBehaviour
{
    
}
