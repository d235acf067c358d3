using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads one picture from a URL on its own object, calls OnLoad with the texture (null if the
/// load failed), then destroys itself.
/// </summary>
public class BelviriaFBPictureLoader : MonoBehaviour
{
	public Action<Texture2D> OnLoad;

	public static BelviriaFBPictureLoader Create()
	{
		return new GameObject("BelviriaFBPictureLoader").AddComponent<BelviriaFBPictureLoader>();
	}

	public void LoadTexture(string url)
	{
		StartCoroutine(Load(url));
	}

	IEnumerator Load(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		Texture2D tex = null;
		if (string.IsNullOrEmpty(www.error))
		{
			tex = www.texture;
		}
		else if (BelviriaGameData.showLogs)
		{
			Debug.Log("Picture load failed: " + www.error);
		}

		if (OnLoad != null)
		{
			OnLoad(tex);
		}
		Destroy(gameObject);
	}
}
