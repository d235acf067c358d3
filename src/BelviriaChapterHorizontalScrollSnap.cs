/// <summary>
/// Belviria scroll rect horizontal snap.
/// </summary>

using UnityEngine;

public class BelviriaChapterHorizontalScrollSnap : BelviriaScrollRectHorizontalSnap
{
	public BelviriaMapChapterSelectionController menuChapter;
	protected override void Start ()
	{
		base.Start ();
		menuChapter.SetHighlightedChapter (minButtonNum);
	}

	/// <summary>
	/// The chapter at minButtonNum is highlighted at Start and on each update; only updates play
	/// the select sound, so the first highlight is silent.
	/// </summary>
	protected override void UpdateHighlightedData ()
	{
		base.UpdateHighlightedData ();
		menuChapter.SetHighlightedChapter (minButtonNum);
		if(BelviriaResource.core != null)
		{
			BelviriaResource.core.PlayItemSelectSFX();
		}
	}
}
