/// <summary>
/// Shared values of the dialogs.
/// </summary>
public static class BelviriaCommonValue
{
	/// <summary>
	/// Button mode of a system message: one button that closes it.
	/// </summary>
	public const int Dialog_System = BelviriaDialog.ONE_BUTTON;
}

/// <summary>
/// Names of the translation categories of HinolanguageMgr.
/// </summary>
public class HGLocalization
{
	public enum TranslateTable
	{
		INFO
	}
}
