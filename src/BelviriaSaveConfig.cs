/*
 * Serializable settings record of audio toggles, volumes and display toggles, all on by default
 * with volumes at 1.
 */
using UnityEngine;

[System.Serializable]
public class BelviriaSaveConfig{
	public bool bgm=true;
	public bool sfx=true;
	public float bgmVolume=1;
	public float sfxVolume=1;
	public bool gameFog=true;
	public bool miniMap=true;
	public bool damage=true;
	public bool effect=true;
}
