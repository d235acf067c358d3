/*
 * Material entry extended with a percentage and a flag for randomizing its value.
 */
using UnityEngine;

[System.Serializable]
public class BelviriaMaterialLootsData : BelviriaMaterialData {
	public int percentage;
	public bool randomizeValue;
}
