/*
 * Win celebration. Activate fades the music out, plays the win sound and springs the middle panel
 * from 0.2 to full scale. A coroutine then enables the fireworks in array order, 0.4 s apart, each
 * with a random sound. Afterwards the canvas group fades out, the callback runs once, and the
 * object hides.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;

public class BelviriaWinPanelEffect : MonoBehaviour
{
	public Action finishCallback;

	public AudioClip winSfx;
	public Transform midPanel;
	public GameObject[] fireworks;
	public CanvasGroup cg;

	public AudioClip[] fireWorksSfx;

	public void Activate (Action _callback)
	{
		finishCallback = _callback;

		gameObject.SetActive (true);
		BelviriaResource.core.FadeOutBGM (0, 0.5f);
		BelviriaResource.core.PlaySE (winSfx);

		midPanel.localScale = new Vector3 (0.2f, 0.2f, 1f);
		gameObject.SetActive (true);
		midPanel.DOScale (Vector3.one, 0.8f).SetEase (Ease.OutElastic, 1.05f);

		StartCoroutine (IEFireWorks ());
	}

	IEnumerator IEFireWorks ()
	{
		yield return new WaitForSeconds (0.5f);

		int curFireworks = 0;

		// A do-while runs at least once, so fireworks must not be empty; fireWorksSfx must not be
		// empty either.
		do {
			fireworks [curFireworks].SetActive (true);
			BelviriaResource.core.PlaySE (fireWorksSfx[UnityEngine.Random.Range(0, fireWorksSfx.Length)]);

			yield return new WaitForSeconds (0.4f);
			curFireworks++;
		}while(curFireworks < fireworks.Length);

		cg.DOFade (0f, 0.5f).OnComplete (AnimFinish);
	}

	void AnimFinish ()
	{
		if (finishCallback != null)
			finishCallback ();

		// Cleared so that a later finish can't run the old callback again.
		finishCallback = null;
		gameObject.SetActive (false);
	}
}
