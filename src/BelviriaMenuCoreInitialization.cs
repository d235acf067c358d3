/*
 * Publishes the assigned rewards menu as BelviriaRewardsMenu.core at Start, then disables itself.
 */
using UnityEngine;

public class BelviriaMenuCoreInitialization : MonoBehaviour
{
    public BelviriaRewardsMenu rewardMenu;

    private void Start()
    {
        BelviriaRewardsMenu.core = rewardMenu;

        enabled = false;
    }
}
