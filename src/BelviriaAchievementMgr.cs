/*
 * Keeps the most recently awakened instance in a static field; Init does nothing.
 */
using UnityEngine;

public class BelviriaAchievementMgr : MonoBehaviour
{
    public static BelviriaAchievementMgr core;

    void Awake()
    {
        core = this;
    }

    public void Init()
    {
    }
}
