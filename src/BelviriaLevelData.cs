/*
 * Describes one level: map strings, spawn rules, move count, goal, star scores and loot table. The
 * goal can carry boss settings, including attack values and ranges for the obstacles the boss
 * spawns.
 */
using UnityEngine;

public struct BelviriaLevelData
{
	public string levelID;
	public float levelOrtoSize;
	public string mapGridData;
	public string mapTileData;
	public string mapObstacleData;
	public string hintData;

	public HGC.LevelSpawnMode spawnMode;
	public int totalMove;
	public int totalSpawnRandomTile;
	public int minSpawnModeSequence;
	public int maxSpawnModeSequence;

	public GoalData goalData;
	public int[] starScores;
	public BelviriaMaterialLootsData[] loots;

	/// <summary>
	/// GoalData is a reference type inside a struct, so every copy of a level shares the same goal
	/// object.
	/// </summary>
	public class GoalData
	{
		public HGC.GoalType goalType;
		public HGC.GoalCollectType collectType;
		public HGC.LevelObstacle obstacleType;
		public int tileValue;
		public int count;
		public BossLevelInfo bossInfo;
    }

	public class BossLevelInfo
	{
        public string id;    
		public int hp;
		public int attackPower;
		public int attackTurn;
		public HGC.BossAttackType attackType;
		public HGC.LevelObstacle obstacleType;
		public int minSpawnedObstacle;
		public int maxSpawnedObstacle;
		public int obstacleMinHealth;
		public int obstacleMaxHealth;
	}
}
