/*
 * Holds the game's key bindings as static fields, plus thin wrappers over Unity's Input class. The
 * bindings are mutable, so reassigning one affects every caller that reads it afterwards. The
 * string overloads look up named virtual buttons from the Input Manager instead of key codes.
 */
using UnityEngine;

public class BelviriaInput
{
    public static KeyCode LEFT = KeyCode.A;
    public static KeyCode RIGHT = KeyCode.D;
    public static KeyCode UP = KeyCode.W;
    public static KeyCode DOWN = KeyCode.S;

    public static KeyCode SHEATH_WEAPON = KeyCode.Tab;
    public static KeyCode TUMBLE = KeyCode.LeftShift;
    public static KeyCode ATTACK = KeyCode.JoystickButton0;
    public static KeyCode SPECIAL_ATTACK = KeyCode.JoystickButton1;

    public static KeyCode MENU_INVENTORY = KeyCode.I;
    public static KeyCode MENU_GUILD = KeyCode.G;
    public static KeyCode MENU_PROFILE = KeyCode.P;
    public static KeyCode MENU_FRIEND = KeyCode.F;
    public static KeyCode MENU_MAP = KeyCode.M;
    public static KeyCode MENU_SKILL = KeyCode.K;
    public static KeyCode MENU_ACHIEVEMENT = KeyCode.R;

    /// <summary>
    /// F1 to F9 map to the number-row keys 1 to 9, not to the keyboard's function keys.
    /// </summary>
    public static KeyCode F1 = KeyCode.Alpha1;
    public static KeyCode F2 = KeyCode.Alpha2;
    public static KeyCode F3 = KeyCode.Alpha3;
    public static KeyCode F4 = KeyCode.Alpha4;
    public static KeyCode F5 = KeyCode.Alpha5;
    public static KeyCode F6 = KeyCode.Alpha6;
    public static KeyCode F7 = KeyCode.Alpha7;
    public static KeyCode F8 = KeyCode.Alpha8;
    public static KeyCode F9 = KeyCode.Alpha9;

    public static bool GetKeyUp(KeyCode code)
    {
        return Input.GetKeyUp(code);
    }

    public static bool GetKeyActive(KeyCode code)
    {
        // Returns true while the key is held, with an extra check that rejects any frame on which
        // Unity also reports the key released.
        return Input.GetKey(code) && !Input.GetKeyUp(code);
    }

    public static bool GetMouseActive(int id)
    {
        return Input.GetMouseButton(id);
    }

    public static bool GetKeyDown(KeyCode code)
    {
        return Input.GetKeyDown(code);
    }

    /// <summary>
    /// Has the same name as the KeyCode overload but takes an Input Manager button name. A string
    /// argument therefore goes to GetButtonUp rather than GetKeyUp.
    /// </summary>
    public static bool GetKeyUp(string code)
    {
        return Input.GetButtonUp(code);
    }

    public static bool GetKeyDown(string code)
    {
        return Input.GetButtonDown(code);
    }
}
