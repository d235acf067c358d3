/*
 * Holds a TextMeshPro label for a floating number, with SetText writing into it.
 */
using TMPro;

public class BelviriaDamage : BelviriaMonoBehaviour
{
	public const int DAMAGE = 0;

	public const int HP = 1;

	public const int MP = 2;

	public const int HIGH_HP = 3;

	public const int HIGH_MP = 4;

	public const int GOLD = 5;

	public TextMeshProUGUI label;

	public void SetText(string text)
	{
		label.text = text;
	}
}
