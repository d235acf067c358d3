/*
 * Holds one callback that runs once, and returns this object to the pool named by poolName, which
 * is looked up lazily. If that pool did not spawn the object, it is deactivated instead.
 */
using UnityEngine;

public class BelviriaEffectAnimation : MonoBehaviour
{
    private System.Action callback;
    public string poolName = "Battle";
    private PathologicalGames.SpawnPool gamePool;

    public void AddCallback(System.Action callback)
    {
        // Replaces any earlier callback, because only one is held.
        this.callback = callback;
    }

    public void ExecuteCallback()
    {
        if (callback != null)
        {
            callback();
            // Cleared after running, so a second call does nothing until a new callback is added.
            callback = null;
        }
    }

    public void DespawnThis()
    {
        if (gamePool == null)
        {
            gamePool = PathologicalGames.PoolManager.Pools[poolName];
        }

        if (gamePool.IsSpawned(transform))
        {
            gamePool.Despawn(transform);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
