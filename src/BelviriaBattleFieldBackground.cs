/*
 * Scrolls the background transforms left every frame and wraps each one to the back of the strip.
 */
using UnityEngine;

public class BelviriaBattleFieldBackground : MonoBehaviour
{
	public Transform[] backgrounds;
	public float imageWidth = 6.4f;
	public float scrollSpeed = 10;
	void LateUpdate()
	{
		int n = this.backgrounds.Length;
		for (int i = 0; i < n; i++)
		{
			Vector3 pos = this.backgrounds[i].transform.position;
			pos.x -= scrollSpeed * Time.deltaTime;

			// With three images 6.4 wide, a piece that reaches -12.8 jumps right by 19.2 to 6.4,
			// behind the others.
			if (pos.x <= -12.8f)
			{
				pos.x += imageWidth * n;
			}
			this.backgrounds[i].transform.position = pos;
		}

	}

}
