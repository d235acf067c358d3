using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Flies this object on a curve from where it stands to a target, following the target if it
/// moves, then reports (this transform, target) to the finish callback. The curve bends through a
/// point offset by (curveSide, curveHeight) from the midpoint. With targetMaxBound set, the end
/// point is a random point between target and targetMaxBound. z stays at the starting depth.
/// </summary>
public class BelviriaSoulStrikeEffect : BelviriaMonoBehaviour {

	private float curveHeight;
	private float curveSide;
	private Transform target;
	private Transform targetMaxBound;
	private float boundLerp;
	private Tween flight;

	public void SetPositions(float curveHeight, float curveSide, Transform target, Transform targetMaxBound) {
		this.curveHeight = curveHeight;
		this.curveSide = curveSide;
		this.target = target;
		this.targetMaxBound = targetMaxBound;
		boundLerp = targetMaxBound != null ? UnityEngine.Random.Range(0f, 1f) : 0f;
	}

	public void Animate(float duration, float delay, Action<Transform, Transform> onFinish = null) {
		// A pooled effect reused before its last flight ended drops that flight.
		if (flight != null) flight.Kill();

		Vector3 start = transform.position;
		Transform flightTarget = target;
		flight = DOVirtual.Float(0f, 1f, duration, t => {
			Vector3 end = targetMaxBound != null ? Vector3.Lerp(flightTarget.position, targetMaxBound.position, boundLerp) : flightTarget.position;
			Vector3 control = (start + end) * 0.5f + new Vector3(curveSide, curveHeight, 0f);
			float u = 1f - t;
			Vector3 pos = start * (u * u) + control * (2f * u * t) + end * (t * t);
			pos.z = start.z;
			transform.position = pos;
		}).SetDelay(delay).SetEase(Ease.InQuad).OnComplete(() => {
			flight = null;
			if (onFinish != null) onFinish(transform, flightTarget);
		});
	}
}
