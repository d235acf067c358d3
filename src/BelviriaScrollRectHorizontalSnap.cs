/*
 * Runs a horizontal carousel that snaps the item nearest a center marker into place. Each frame,
 * Update measures every item's horizontal distance from the center marker, wraps items around when
 * unlimited scrolling is on, scales or hides items by distance, and eases the panel toward the
 * nearest item. Dragging, arrow steps and ScrollContent share the dragging and autoScrollToTarget
 * flags, which pause that easing while a drag or DOTween tween runs. Start must run before Update,
 * because Update reads the arrays and spacing that Start builds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaScrollRectHorizontalSnap : MonoBehaviour
{
    public RectTransform panel;
    public RectTransform[] contents;
    public RectTransform center;

    /// <summary>
    /// Rebuilt in Start; holds each item's absolute horizontal distance from the center marker.
    /// </summary>
    public float[] distance;
    /// <summary>
    /// Signed distances: positive means the item lies left of the center marker.
    /// </summary>
    public float[] distReposition;

    protected bool dragging = false;
    protected bool autoScrollToTarget = false;
    protected float contentDistance;
    protected float contentTransformDistance;
    /// <summary>
    /// Index of the item currently nearest the center marker.
    /// </summary>
    protected int minButtonNum = 0;
    protected int contentLength = 0;

    public bool unlimitedScroll = false;
    public float leftBoundToSnap = -1200f;
    public float rightBoundToSnap = 1200f;
    public float lerpingSpeed = 5;

    public Button rightArrow;
    public Button leftArrow;

    protected virtual void Start()
    {
        contentLength = contents.Length;
        distance = new float[contentLength];
        distReposition = new float[contentLength];
        // Spacing is taken from the first two items, so at least two are needed and they are
        // assumed evenly spaced.
        contentDistance = Mathf.Abs(contents[1].anchoredPosition.x - contents[0].anchoredPosition.x);
        contentTransformDistance = Mathf.Abs(contents[1].transform.position.x - contents[0].transform.position.x);
    }

    protected virtual void Update()
    {
        for (int i = 0; i < contentLength; i++)
        {
            distReposition[i] = center.transform.position.x - contents[i].transform.position.x;
            distance[i] = distReposition[i] > 0 ? distReposition[i] : -distReposition[i];

            if (unlimitedScroll)
            {
                // Moves an item that has drifted past a bound by the full strip width to the other
                // end, so the row appears endless.
                if (distReposition[i] > rightBoundToSnap)
                {
                    float curX = contents[i].anchoredPosition.x;
                    float curY = contents[i].anchoredPosition.y;
                    Vector2 newAnchoredPos = new Vector2(curX  + (contentLength * contentDistance), curY);
                    contents[i].anchoredPosition = newAnchoredPos;
                }

                if (distReposition[i] < leftBoundToSnap)
                {
                    float curX = contents[i].anchoredPosition.x;
                    float curY = contents[i].anchoredPosition.y;
                    Vector2 newAnchoredPos = new Vector2(curX - (contentLength * contentDistance), curY);
                    contents[i].anchoredPosition = newAnchoredPos;
                }
            }

            float contentScaleMin = 0.35f;
            // Scale drops linearly with distance, 1 - 0.35 * d / spacing. With a spacing of 400,
            // an item 400 away gets 0.65, and it reaches 0 at about 1143.
            float scaleMultiplier = (contentTransformDistance - (distance[i] * contentScaleMin)) / contentTransformDistance;
            if (scaleMultiplier < 0)
                scaleMultiplier = 0;
            if (scaleMultiplier <= 0)
            {
                if (contents[i].gameObject.activeSelf)
                {
                    // Items shrunk to nothing are deactivated instead of scaled to zero.
                    contents[i].gameObject.SetActive(false);
                    continue;
                }
            }
            else
            {
                if (!contents[i].gameObject.activeSelf)
                {
                    contents[i].gameObject.SetActive(true);
                }
                contents[i].transform.localScale = new Vector3(scaleMultiplier, scaleMultiplier, 1);
            }
        }

        // When two items tie, the later index wins, because the loop below reassigns for each
        // match.
        float minDistance = Mathf.Min(distance);

        for (int a = contents.Length, i = 0; i < a; i++)
        {
            if (minDistance == distance[i] && minButtonNum != i)
            {
                minButtonNum = i;
                UpdateHighlightedData();
            }
        }

        // Easing pauses during drags and tweens so it doesn't fight them.
        if (!dragging && !autoScrollToTarget)
            LerpToBttn(-contents[minButtonNum].anchoredPosition.x);
    }

    /// <summary>
    /// Runs only when the nearest item changes; subclasses can extend it.
    /// </summary>
    protected virtual void UpdateHighlightedData()
    {
        UpdateArrowVisibility();
    }

    void LerpToBttn(float position)
    {
        // Moves a fixed fraction of the remaining gap each frame, so the motion slows as it closes
        // in. At 60 fps with speed 5, that is about 8 percent per frame.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * lerpingSpeed);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
        panel.anchoredPosition = newPosition;
    }

    public void StartDrag()
    {
        dragging = true;
    }

    public void EndDrag()
    {
        dragging = false;
    }

    void KillAllAnimation()
    {
        for (int j = 0; j < contentLength; j++)
        {
            DOTween.Kill(contents[j]);
        }
    }

    public void ScrollContent(RectTransform target)
    {
        if (dragging || autoScrollToTarget)
            return;

        // Skips the call when the panel already sits exactly on the target.
        if (panel.anchoredPosition.x == -target.anchoredPosition.x)
            return;

        autoScrollToTarget = true;
        // Also sets dragging, so arrow steps are refused until the tween ends.
        dragging = true;
        panel.DOAnchorPosX(-target.anchoredPosition.x, 0.2f)
            .OnComplete(AutoScrollComplete);
    }

    void AutoScrollComplete()
    {
        autoScrollToTarget = false;
        dragging = false;
    }

    /// <summary>
    /// Shifts every item one spacing to the left over 0.2 s, bringing the next item toward the
    /// center.
    /// </summary>
    public void NextContent()
    {
        if (dragging || (!unlimitedScroll && minButtonNum == contentLength - 1))
            return;

        // Stops unfinished step tweens so positions are read from where the items are now.
        KillAllAnimation();
        dragging = true;
        for (int j = 0; j < contentLength; j++)
        {
            float newPosition = contents[j].anchoredPosition.x - contentDistance;
            if (j != contentLength - 1)
            {
                contents[j].DOAnchorPosX(newPosition, 0.2f);
            }
            else
            {
                // Only the last item's tween clears dragging, since all share one duration.
                contents[j].DOAnchorPosX(newPosition, 0.2f).OnComplete(EndDrag);
            }
        }
    }

    public void PrevContent()
    {
        if (dragging || (!unlimitedScroll && minButtonNum == 0))
            return;

        KillAllAnimation();
        dragging = true;
        for (int j = 0; j < contentLength; j++)
        {
            float newPosition = contents[j].anchoredPosition.x + contentDistance;
            if (j != contentLength - 1)
            {
                contents[j].DOAnchorPosX(newPosition, 0.2f);
            }
            else
            {
                contents[j].DOAnchorPosX(newPosition, 0.2f).OnComplete(EndDrag);
            }
        }
    }

    void UpdateArrowVisibility()
    {
        // Arrows are left untouched when scrolling is unlimited.
        if (!unlimitedScroll)
        {
            if (minButtonNum == contentLength - 1)
                rightArrow.interactable = false;
            else
                rightArrow.interactable = true;

            if (minButtonNum == 0)
                leftArrow.interactable = false;
            else
                leftArrow.interactable = true;
        }
    }
}
