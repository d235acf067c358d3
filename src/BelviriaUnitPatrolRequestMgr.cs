/*
 * Handles patrol-target requests one at a time. Each request is queued. When nothing is running, a
 * coroutine picks random tiles, one try per frame, until it finds one that is not an obstacle,
 * staying tileOffset tiles in from every border. The chosen column and row then go to that
 * request's callback, and the next request starts. The processing flag and
 * currentUnitPatrolRequest link the coroutine to FinishProcessingUnitPatrol.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BelviriaUnitPatrolRequestMgr : MonoBehaviour
{
    public BelviriaIsometricMgr isoMgr;

    private UnitPatrolRequest currentUnitPatrolRequest;
    private Queue<UnitPatrolRequest> unitPatrolRequestQueue = new Queue<UnitPatrolRequest>();
    private bool IsProcessingUnitPatrolRequest;

    public static BelviriaUnitPatrolRequestMgr core;

    /// <summary>
    /// Margin kept from every border. With 20 rows and a margin of 2, rows 2 to 17 can be picked,
    /// because the int Random.Range excludes its maximum.
    /// </summary>
    public int tileOffset = 2;

    void Awake()
    {
        core = this;
    }

    IEnumerator RandomUnitPatrol(BelviriaUnit unit)
    {
        Vector2 randIndex = new Vector2(-1, -1);
        bool positionFound = false;

        do
        {
            int totalRow = isoMgr.totalRow;
            int totalCol = isoMgr.totalCol;
            int randRow = UnityEngine.Random.Range(tileOffset, totalRow-tileOffset);
            int randCol = UnityEngine.Random.Range(tileOffset, totalCol-tileOffset);

            // Tiles are indexed [row, column].
            int tileType = isoMgr.tiles[randRow, randCol].tileType;
            if(tileType != (int)HGC.IsoTileType.Obstacle)
            {
                positionFound = true;
                // The result is stored as x = column and y = row.
                randIndex.x = randCol;
                randIndex.y = randRow;
            }

            // Waits one frame after every try, found or not. If no tile in range is free, the loop
            // keeps going.
            yield return null;
        }
        while (!positionFound);
        FinishProcessingUnitPatrol(unit, randIndex);
        yield break;
    }

    public void RequestUnitPatrol(BelviriaUnit unit, Action<BelviriaUnit, Vector2> callback)
    {
        UnitPatrolRequest newUnitPatrolRequest = new UnitPatrolRequest(unit, callback);
        unitPatrolRequestQueue.Enqueue(newUnitPatrolRequest);
        TryProccessNextUnit();
    }

    public void FinishProcessingUnitPatrol(BelviriaUnit unit, Vector2 randIndex)
    {
        // Uses the callback of the request taken in TryProccessNextUnit. The flag is cleared only
        // after the callback returns, so a request made inside the callback waits in the queue and
        // starts just below.
        currentUnitPatrolRequest.callback(unit, randIndex);
        IsProcessingUnitPatrolRequest = false;

        TryProccessNextUnit();
    }

    //Private
    void TryProccessNextUnit()
    {
        // Starts at most one request at a time. It runs after every enqueue and after every
        // finish, so queued requests are served in order.
        if(!IsProcessingUnitPatrolRequest && unitPatrolRequestQueue.Count > 0)
        {
            currentUnitPatrolRequest = unitPatrolRequestQueue.Dequeue();
            IsProcessingUnitPatrolRequest = true;

            StartCoroutine(RandomUnitPatrol(currentUnitPatrolRequest.unit));
        }
    }

    /// <summary>
    /// Pairs a unit with the callback that receives its chosen tile.
    /// </summary>
    struct UnitPatrolRequest
    {
        public Action<BelviriaUnit, Vector2> callback;
        public BelviriaUnit unit;

        public UnitPatrolRequest(BelviriaUnit unit, Action<BelviriaUnit, Vector2> callback)
        {
            this.unit = unit;
            this.callback = callback;
        }
    }
}
