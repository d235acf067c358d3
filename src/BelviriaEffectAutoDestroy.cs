/*
 * On every enable, waits lifeTime seconds and then removes the object. With OnlyDeactivate set,
 * the object returns to the "Game" pool, or is deactivated if that pool did not spawn it.
 * Otherwise it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class BelviriaEffectAutoDestroy : MonoBehaviour
{

    public bool OnlyDeactivate;
    public float lifeTime = 1.5f;
    private PathologicalGames.SpawnPool gamePool;

    #region UNITY CALLBACKS
    void OnEnable()
    {
        StopCoroutine(CheckIfAlive());
        StartCoroutine(CheckIfAlive());
    }
    #endregion

    #region METHODS
    IEnumerator CheckIfAlive()
    {
        // This wait uses scaled time: with lifeTime 1.5 the object goes after 1.5 game seconds, so
        // a timeScale of zero keeps it alive.
        yield return new WaitForSeconds(lifeTime);

        if (OnlyDeactivate)
        {
            if (gamePool == null)
            {
                gamePool = PathologicalGames.PoolManager.Pools["Game"];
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
        else
        {
            Destroy(gameObject);
        }
    }
    #endregion
}
