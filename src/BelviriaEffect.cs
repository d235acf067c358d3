/*
 * Places a visual effect at a unit's position plus an offset on every LateUpdate, mirroring the X
 * offset by the sign of the unit's X scale, and can remove the effect after a fixed time. Start
 * caches the "Game" pool. OnEnable arms the timer when forceDestroy is set, and LateUpdate
 * advances it, then despawns the effect to the pool or destroys it.
 */
using UnityEngine;

public class BelviriaEffect : MonoBehaviour
{
    public string id;

    public BelviriaUnit unit;
    public bool followingUnit;
    public float offsetX;
    public float offsetY;
    public float offsetZ;

    #region FOR FORCE REMOVE IN EFFECT CASE
    public bool forceDestroy;
    public float destroyDelay = 2f;
    private float destroyElapsed = 0f;
    private bool IsForceDestroy = false;
    #endregion

    #region SPAWN POOL
    protected PathologicalGames.SpawnPool gamePool;
    #endregion

    #region UNITY CALLBACKS
    protected virtual void Start()
    {
        gamePool = PathologicalGames.PoolManager.Pools["Game"];
    }

    /// <summary>
    /// Runs before Start on the first activation and again each time a pooled effect is reused.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (forceDestroy)
        {
            destroyElapsed = 0f;
            IsForceDestroy = true;
        }
    }

    protected virtual void LateUpdate()
    {
        if (followingUnit && unit != null)
        {
            Vector3 unitPos = unit.transform.position;

            // This local hides the field and holds only the facing sign. With offsetX 0.5 and a
            // unit X scale of -1, the effect sits 0.5 to the left of the unit.
            float offsetX = unit.transform.localScale.x > 0 ? 1f : -1f;

            unitPos.x += this.offsetX * offsetX;
            unitPos.y += this.offsetY;
            unitPos.z += this.offsetZ;

            transform.position = unitPos;
        }

        // Counts once per activation. IsForceDestroy is set in OnEnable, so a pooled effect that is
        // reused counts down again.
        if (IsForceDestroy && destroyElapsed < destroyDelay)
        {
            destroyElapsed += Time.deltaTime;

            if (destroyElapsed >= destroyDelay)
            {
                IsForceDestroy = false;

                // The pool is fetched again if it is still null, so the timer can finish even when
                // Start has not cached it.
                if (gamePool == null)
                {
                    gamePool = PathologicalGames.PoolManager.Pools["Game"];
                }

                // An object placed without the pool is destroyed instead of despawned.
                if (gamePool.IsSpawned(transform))
                {
                    gamePool.Despawn(transform);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }
    #endregion

    #region METHODS
    /// <summary>
    /// Offsets are stored per axis. With the default following of false, LateUpdate ignores the
    /// unit and the effect stays where it was placed.
    /// </summary>
    public void SetUnit(BelviriaUnit unit, Vector3 offset, bool following = false)
    {
        this.unit = unit;
        offsetX = offset.x;
        offsetY = offset.y;
        offsetZ = offset.z;
        followingUnit = following;
    }

    public void Destroy()
    {
        
    }
    #endregion
}
