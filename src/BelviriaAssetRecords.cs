using UnityEngine;

/// <summary>
/// Cache entries of BelviriaAssetMgr: an asset loaded from Resources and the id it was loaded by.
/// Value types, since the manager fills default(T) copies.
/// </summary>
public struct BGMAsset
{
	public string id;
	public AudioClip data;
}

public struct EnemyAsset
{
	public string id;
	public GameObject data;
}

public struct SkillAsset
{
	public string id;
	public GameObject data;
}

public struct ParticleAsset
{
	public string id;
	public GameObject data;
}

public struct StageAsset
{
	public string id;
	public GameObject data;
}
