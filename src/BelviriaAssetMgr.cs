/*
 * Caches loaded assets in static per-kind lists that the whole game shares. Each entry pairs an id
 * with what `Resources.Load` returned from the kind's folder. Each Add call does a linear check
 * for a duplicate id before loading. Get returns the first entry whose id matches, or logs and
 * returns null. Destroy removes one entry and asks Unity to unload unused assets.
 */
using System.Collections.Generic;
using UnityEngine;

public class BelviriaAssetMgr
{
	/// <summary>
	/// Resources folder names for each asset kind; the Add methods below write out the same folder
	/// text inline instead of reading these constants.
	/// </summary>
	public const string Path_Map = "Stages";

	public const string Path_Enemy = "Monsters";

	public const string Path_Skill = "Skill";

	public const string Path_Particle = "Particle";

	public const string Path_Music = "Music";

	public const string Path_Cutscene = "Cutscene";

	public const string Path_Sfx = "Sfx";

	public const string Path_Dialog = "Dialog";

	/// <summary>
	/// Banks hold entries in insertion order, and every lookup scans them from index 0.
	/// </summary>
	public static List<BGMAsset> bgmBank = new List<BGMAsset>();

	public static List<EnemyAsset> enemyBank = new List<EnemyAsset>();

	public static List<SkillAsset> skillBank = new List<SkillAsset>();

	public static List<ParticleAsset> particleBank = new List<ParticleAsset>();

	public static List<StageAsset> stageBank = new List<StageAsset>();

	/// <summary>
	/// Destroys every cached entry of each kind, first entry first, until the lists are empty.
	/// </summary>
	public static void DestroyAll()
	{
		// Each Destroy call scans from the front, so the id of entry 0 matches at index 0 itself.
		// Every pass therefore removes exactly one entry, and the loop ends.
		while (bgmBank.Count > 0)
		{
			DestroyBGM(bgmBank[0].id);
		}
		while (enemyBank.Count > 0)
		{
			DestroyEnemy(enemyBank[0].id);
		}
		while (particleBank.Count > 0)
		{
			DestroyParticle(particleBank[0].id);
		}
		while (skillBank.Count > 0)
		{
			DestroySkill(skillBank[0].id);
		}
		while (stageBank.Count > 0)
		{
			DestroyStage(stageBank[0].id);
		}
	}

	/// <summary>
	/// Loads nothing when the id is already cached. It only logs, so a second Add never refreshes
	/// the stored clip.
	/// </summary>
	public static void AddBGM(string id = "")
	{
		int count = bgmBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == bgmBank[i].id)
			{
				Debug.Log("BGM " + id + " Already Exist!");
				return;
			}
		}
		BGMAsset item = default(BGMAsset);
		item.id = id;
		// If nothing loads at that path, or the asset is not an AudioClip, data is null. The entry
		// is still added, so later AddBGM calls for that id skip loading.
		item.data = Resources.Load("Music/" + id) as AudioClip;
		bgmBank.Add(item);
	}

	/// <summary>
	/// Same pattern as AddBGM, loading a GameObject prefab from the Monsters folder.
	/// </summary>
	public static void AddEnemy(string id = "")
	{
		int count = enemyBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == enemyBank[i].id)
			{
				Debug.Log("Enemy " + id + " Already Exist!");
				return;
			}
		}
		EnemyAsset item = default(EnemyAsset);
		item.id = id;
		item.data = Resources.Load("Monsters/" + id) as GameObject;
		enemyBank.Add(item);
	}

	/// <summary>
	/// Same pattern as AddBGM, loading a GameObject prefab from the Skill folder.
	/// </summary>
	public static void AddSkill(string id = "")
	{
		int count = skillBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == skillBank[i].id)
			{
				Debug.Log("Skill " + id + " Already Exist!");
				return;
			}
		}
		SkillAsset item = default(SkillAsset);
		item.id = id;
		item.data = Resources.Load("Skill/" + id) as GameObject;
		skillBank.Add(item);
	}

	/// <summary>
	/// Same pattern as AddBGM, loading a GameObject prefab from the Stages folder.
	/// </summary>
	public static void AddStage(string id = "")
	{
		int count = stageBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == stageBank[i].id)
			{
				Debug.Log("Stage " + id + " Already Exist!");
				return;
			}
		}
		StageAsset item = default(StageAsset);
		item.id = id;
		item.data = Resources.Load("Stages/" + id) as GameObject;
		stageBank.Add(item);
	}

	/// <summary>
	/// Same pattern as AddBGM, loading a GameObject prefab from the Particle folder.
	/// </summary>
	public static void AddParticle(string id = "")
	{
		int count = particleBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == particleBank[i].id)
			{
				Debug.Log("Particle " + id + " Already Exist!");
				return;
			}
		}
		ParticleAsset item = default(ParticleAsset);
		item.id = id;
		item.data = Resources.Load("Particle/" + id) as GameObject;
		particleBank.Add(item);
	}

	/// <summary>
	/// Linear search by id. A miss logs and returns null, so callers must handle null.
	/// </summary>
	public static AudioClip GetBGM(string id = "")
	{
		int count = bgmBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == bgmBank[i].id)
			{
				return bgmBank[i].data;
			}
		}
		Debug.Log("BGM id " + id + " Not Found!!");
		return null;
	}

	public static GameObject GetEnemy(string id = "")
	{
		int count = enemyBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == enemyBank[i].id)
			{
				return enemyBank[i].data;
			}
		}
		Debug.Log("Enemy id " + id + " Not Found!!");
		return null;
	}

	public static GameObject GetSkill(string id = "")
	{
		int count = skillBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == skillBank[i].id)
			{
				return skillBank[i].data;
			}
		}
		Debug.Log("Skill id " + id + " Not Found!!");
		return null;
	}

	public static GameObject GetStage(string id = "")
	{
		int count = stageBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == stageBank[i].id)
			{
				return stageBank[i].data;
			}
		}
		Debug.Log("Stage id " + id + " Not Found!!");
		return null;
	}

	public static GameObject GetParticle(string id = "")
	{
		int count = particleBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == particleBank[i].id)
			{
				return particleBank[i].data;
			}
		}
		Debug.Log("Particle id " + id + " Not Found!!");
		return null;
	}

	/// <summary>
	/// Unloads the clip itself, then requests an unused-asset sweep before dropping the entry. A
	/// miss only logs.
	/// </summary>
	public static void DestroyBGM(string id = "")
	{
		int count = bgmBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == bgmBank[i].id)
			{
				Resources.UnloadAsset(bgmBank[i].data);
				Resources.UnloadUnusedAssets();
				bgmBank.RemoveAt(i);
				return;
			}
		}
		Debug.Log("Destroying BGM id " + id + " Failed!!");
	}

	/// <summary>
	/// GameObject prefabs cannot be passed to `Resources.UnloadAsset`, so this relies only on the
	/// unused-asset sweep. DestroySkill, DestroyStage and DestroyParticle follow the same pattern.
	/// </summary>
	public static void DestroyEnemy(string id = "")
	{
		int count = enemyBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == enemyBank[i].id)
			{
				Resources.UnloadUnusedAssets();
				enemyBank.RemoveAt(i);
				return;
			}
		}
		Debug.Log("Destroying Enemy id " + id + " Failed!!");
	}

	public static void DestroySkill(string id = "")
	{
		int count = skillBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == skillBank[i].id)
			{
				Resources.UnloadUnusedAssets();
				skillBank.RemoveAt(i);
				return;
			}
		}
		Debug.Log("Destroying Skill id " + id + " Failed!!");
	}

	public static void DestroyStage(string id = "")
	{
		int count = stageBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == stageBank[i].id)
			{
				Resources.UnloadUnusedAssets();
				stageBank.RemoveAt(i);
				return;
			}
		}
		Debug.Log("Destroying Stage id " + id + " Failed!!");
	}

	public static void DestroyParticle(string id = "")
	{
		int count = particleBank.Count;
		for (int i = 0; i < count; i++)
		{
			if (id == particleBank[i].id)
			{
				Resources.UnloadUnusedAssets();
				particleBank.RemoveAt(i);
				return;
			}
		}
		Debug.Log("Destroying Particle id " + id + " Failed!!");
	}
}
