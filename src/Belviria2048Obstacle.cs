/*
 * Represents one obstacle on the 2048 board, with its health shown as a sprite from the sprites
 * array. GetDamage lowers health, swaps the sprite and spawns an effect from the "Battle" pool.
 * When health reaches zero, it hands the obstacle to Belviria2048Manager.core.DestroyObstacle.
 * Regenerating obstacles count Renegerate calls and heal once turnToRegenerate is reached. The
 * IsJustGetDamage flag and the counter reset in GetDamage delay healing after a hit.
 */
using System;
using UnityEngine;
using DG.Tweening;
using static HGC;
using PathologicalGames;

public class Belviria2048Obstacle : MonoBehaviour
{
    public Sprite[] sprites;
    public SpriteRenderer spriteRenderer;
    public LevelObstacle obstacleType;
    public Transform damageEffect;
    public int row;
    public int col;
    public int maxHealth;
    public int health;
    public bool IsMovable;
    public bool IsTrap;
    public bool IsWall;
    public bool IsBreakable;
    public bool IsBreakableInPlace;
    public bool IsImmortal;
    public bool IsSpreadingWhileDamaged;
    public ObstacleSpreadMode spreadMode;
    public bool IsRegenerate;
    public int regenerationAmount = 1;
    public int turnToRegenerate;
    public bool IsPlacableByTile;
    public bool IsEmbededWithTile;
    public AudioClip damageSfx;
    public AudioClip spawnSfx;
    SpawnPool gamePool;
    int turnRenegerationCounter;

    /// <summary>
    /// Set by a non-lethal hit on a regenerating obstacle; the next Renegerate call only clears it.
    /// </summary>
    bool IsJustGetDamage = false;

    public void Init()
    {
        // Health is the sprite count: with 3 sprites, maxHealth is 3 and full health shows
        // sprites[2].
        maxHealth = sprites.Length;
        health = maxHealth;
        IsJustGetDamage = false;
    }

    public void Renegerate()
    {
        if (IsJustGetDamage)
        {
            IsJustGetDamage = false;
        }
        else
        {
            turnRenegerationCounter++;

            // Example: turnToRegenerate 2, regenerationAmount 1, health 1 of 3 gives health 2
            // after two undamaged calls, capped at maxHealth.
            if (turnRenegerationCounter >= turnToRegenerate)
            {
                turnRenegerationCounter = 0;
                health += regenerationAmount;
                if (health > maxHealth)
                {
                    health = maxHealth;
                }
                SetHealth(health);
            }
        }
    }

    public void GetDamage(int damage = 1)
    {
        if (!IsImmortal)
        {
            health -= damage;

            // A negative result is clamped to zero, and any health of zero removes the obstacle
            // through the manager instead of changing its sprite.
            if (health <= 0)
            {
                health = 0;
            }

            if (health > 0)
            {
                SetHealth(health);

                if (IsRegenerate)
                {
                    IsJustGetDamage = true;
                }
            }
            else
            {
                Belviria2048Manager.core.DestroyObstacle(this);
            }
        }

        // The pool is looked up on the first hit and cached for later hits.
        if (gamePool == null)
        {
            gamePool = PoolManager.Pools["Battle"];
        }
        if (damageEffect != null)
        {
            Transform damageFX = gamePool.Spawn(damageEffect);
            damageFX.transform.position = this.transform.position;
        }
        // Every hit restarts the regeneration countdown, even on immortal obstacles.
        turnRenegerationCounter = 0;
    }

    public void MoveTo(Vector3 position, Action moveCallback = null)
    {
        // When already at the position, no tween runs and moveCallback is never invoked.
        if (this.transform.position != position)
        {
            this.transform.DOMove(position, 0.2f).OnComplete(() =>
            {
                if (moveCallback != null)
                {
                    moveCallback();
                }

            });
        }
    }

    public void SetHealth(int health)
    {
        if (sprites == null)
        {
            return;
        }
        if (sprites.Length == 0)
        {
            return;
        }

        this.health = health;
        // Health n shows sprites[n - 1].
        spriteRenderer.sprite = sprites[health - 1];
    }
}
