/*
 * Four static mode flags; not const, so they can change at runtime.
 */
using UnityEngine;

public class BelviriaGameConfig {
	public static bool DebugMode	= true;
	public static bool OfflineMode	= true;
	public static bool CheatON		= false;
	public static bool DeveloperMode= false;
}
