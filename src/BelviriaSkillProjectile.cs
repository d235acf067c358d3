/*
 * An empty component with no fields and no behaviour.
 */
using DG.Tweening;
using UnityEngine;

public class BelviriaSkillProjectile : MonoBehaviour
{
    
}
