/*
 * Drives one numbered tile on the 2048 board. It holds the tile's value and its grid row and
 * column, a combine combo counter and the obstacles on its cell. It can also carry star or rainbow
 * decorations taken from the "Battle" pool and parented under graphics. DOTween handles moves,
 * merges, impact shakes and flights to a UI target, reporting completion through callbacks.
 * Belviria2048TileMovementList records one planned move. That move is either a plain move to a
 * position or a combination naming the moving tile, its target and the resulting new tile.
 */
using DG.Tweening;
using static HGC;
using PathologicalGames;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class Belviria2048Tile : MonoBehaviour
{
    /// <summary>
    /// Backing value for TileValue; assigning through the property also updates the displayed text.
    /// </summary>
    int _tileValue;
    public bool WasJustCombined;
    public int combineComboCount;
    public int row, col;
    public LevelTileTypeCombo tileType;
    public Canvas textCanvas;

    public SpriteRenderer sprite;
    public TextMeshProUGUI text;
    public Transform graphics;
    public Transform starTF;
    public bool IsStarTile = false;
    public Transform rainbowTF;
    public bool IsRainbowTile = false;

    /// <summary>
    /// Obstacles sharing this tile's cell; Reset clears the list without touching the obstacle
    /// objects.
    /// </summary>
    public List<Belviria2048Obstacle> obstacle = new List<Belviria2048Obstacle>();

    public void AddCombineComboCount(int count = 1)
    {
        combineComboCount += count;
    }

    public void ResetCombineComboCount()
    {
        combineComboCount = 0;
    }

    public void SetStarTile(Transform starTile)
    {
        IsStarTile = true;
        starTF = starTile;
        // Parenting under graphics makes the decoration follow impact shakes and sit at the tile's
        // centre at unit scale.
        starTF.SetParent(graphics);
        starTF.transform.localPosition = Vector3.zero;
        starTF.transform.localScale = Vector3.one;
    }

    public void RemoveAnyStarObject()
    {
        IsStarTile = false;
        if (starTF != null)
        {
            SpawnPool gamePool = PoolManager.Pools["Battle"];
            // The object is detached before despawning so it is not left under this tile. The
            // IsSpawned check avoids despawning an object the pool does not hold as live.
            starTF.SetParent(null);
            if (gamePool.IsSpawned(starTF))
            {
                gamePool.Despawn(starTF);
            }
            starTF = null;
        }
    }

    public void SetRainbowTile(Transform rainbowTile)
    {
        IsRainbowTile = true;
        rainbowTF = rainbowTile;
        rainbowTF.SetParent(graphics);
        rainbowTF.transform.localPosition = Vector3.zero;
        rainbowTF.transform.localScale = Vector3.one;
        // A rainbow tile hides its number; the text comes back only when RemoveAnyRainbowObject
        // finds a rainbowTF to remove.
        text.gameObject.SetActive(false);
    }

    public void RemoveAnyRainbowObject()
    {
        IsRainbowTile = false;
        if (rainbowTF != null)
        {
            SpawnPool gamePool = PoolManager.Pools["Battle"];
            rainbowTF.SetParent(null);
            if (gamePool.IsSpawned(rainbowTF))
            {
                gamePool.Despawn(rainbowTF);
            }
            text.gameObject.SetActive(true);
            rainbowTF = null;
        }
    }

    public void Reset()
    {
        WasJustCombined = false;
        tileType = LevelTileTypeCombo.Normal;

        // Running tweens on graphics are killed first so an unfinished impact shake cannot move it
        // after it is zeroed. Value, combo count and star or rainbow state are left as they are.
        if (DOTween.IsTweening(graphics))
        {
            graphics.DOKill();
        }

        graphics.localPosition = Vector3.zero;
        obstacle.Clear();
    }

    public bool IsPlacableByTile()
    {
        int count = obstacle.Count;
        // Null entries are skipped, an empty list returns true, and any single obstacle without
        // IsPlacableByTile blocks placement.
        for (int i = count - 1; i >= 0; i--)
        {
            if (obstacle[i] != null)
            {
                if (!obstacle[i].IsPlacableByTile)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public int TileValue
    {
        get { return _tileValue; }
        set
        {
            _tileValue = value;
            text.text = value.ToString();
        }
    }

    public void AnimateToUI(Transform target, Vector3 animScale, float animSpeed, Action<Belviria2048Tile> AnimFinish)
    {
        // The target's x and y are used with a fixed z of -400.
        Vector3 targetPos = new Vector3(target.position.x, target.position.y, -400);

        // Sorting orders are raised during the flight and set back to 0 and 2 only when AnimFinish
        // is non-null.
        sprite.sortingOrder = 10;
        textCanvas.sortingOrder = 11;
        transform.localScale = Vector3.one;

        transform.DOMove(targetPos, animSpeed).SetEase(Ease.InOutQuad).OnComplete(() =>
        {
            if (AnimFinish != null)
            {
                sprite.sortingOrder = 0;
                textCanvas.sortingOrder = 2;
                AnimFinish(this);
                AnimFinish = null;
            }
        });

        // Two Yoyo loops at half duration scale up to animScale and back to one. With animSpeed
        // 0.6 that is 0.3s up and 0.3s down, ending with the move.
        transform.DOScale(animScale, animSpeed * 0.5f).SetLoops(2, LoopType.Yoyo);
    }

    public void AnimateImpact(Vector3 targetPosition)
    {
        // A row or column of -1 marks a tile not placed on the grid, which gets no shake.
        if (row == -1 || col == -1)
        {
            return;
        }

        graphics.localPosition = Vector3.zero;
        // The graphics move to targetPosition in 0.25s and return in 0.25s, while the tile root
        // stays put.
        graphics.DOLocalMove(targetPosition, 0.25f).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo);
    }

    public void MoveTo(Vector3 position, Action moveCallback = null)
    {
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

    public void MoveToCombine(Belviria2048Tile targetTile, Belviria2048Tile newTile, Action<Belviria2048Tile, Belviria2048Tile, Belviria2048Tile> moveCallback = null)
    {
        if (this.transform.position != newTile.transform.position)
        {
            // The tile stops one unit lower on z than newTile. The callback receives the moving
            // tile, the target and the new tile, in that order, and it does not run if the
            // positions already match.
            this.transform.DOMove(newTile.transform.position - Vector3.forward, 0.2f).OnComplete(() =>
            {
                if (moveCallback != null)
                {
                    moveCallback(this, targetTile, newTile);
                }
            });
        }
    }
}

public class Belviria2048TileMovementList
{
    public Vector3 targetPosition;
    public bool IsCombination = false;
    public Belviria2048Tile tile;
    public Belviria2048Tile targetTile;
    public Belviria2048Tile newTile;

    Action<Belviria2048Tile, Belviria2048Tile, Belviria2048Tile> MoveWithCombinationCallback;
    Action MoveCallback;

    /// <summary>
    /// Combination record: targetPosition stays at its default.
    /// </summary>
    public Belviria2048TileMovementList(Belviria2048Tile tile, Belviria2048Tile targetTile, Belviria2048Tile newTile)
    {
        IsCombination = true;
        this.tile = tile;
        this.targetTile = targetTile;
        this.newTile = newTile;
    }

    /// <summary>
    /// Plain-move record: targetTile and newTile stay null.
    /// </summary>
    public Belviria2048TileMovementList(Belviria2048Tile tile, Vector3 targetPosition)
    {
        IsCombination = false;
        this.tile = tile;
        this.targetPosition = targetPosition;
    }
}
