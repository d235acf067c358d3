/*
 * These are static pause and screen flags shared across the game. IsGameAndUnitPaused and
 * IsPauseUpdate both return true when either the game or the units are paused.
 */
using UnityEngine;

public class BelviriaGameState {
	
	
    public static bool gamePaused=false;
    public static bool unitPaused;
    public static bool cameraPaused=false;
    public static bool gameMenuActive = false;
	public static bool interactionReady=false;

    public static bool exitingGameplay;

    public static bool IsInTitleScreen;
	
    public static bool IsGameAndUnitPaused() {
        return gamePaused || unitPaused;
    }

    public static bool IsPauseUpdate() {

        return IsGameAndUnitPaused();
    }
}
