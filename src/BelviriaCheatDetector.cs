/*
 * Receives cheat-detection events through four public handlers. Each handler logs which check
 * fired to the Unity console and then calls one shared popup method, which checks that the dialog
 * controller's core instance exists.
 */
using UnityEngine;

public class BelviriaCheatDetector : MonoBehaviour
{
    void Start()
    {
    }


    void ShowUnwaterBehaviourPopup()
    {
        if (BelviriaDialogController.core != null)
        {
        }
    }

    public void OnSpeedHackDetected()
    {
        Debug.Log("Speed hack Detected!");
        ShowUnwaterBehaviourPopup();
    }

    public void OnInjectionDetected()
    {
        Debug.Log("Injection Detected!");
        ShowUnwaterBehaviourPopup();
    }

    public void OnObscuredTypeCheatingDetected()
    {
        Debug.Log("Obscured Vars Cheating Detected!");
        ShowUnwaterBehaviourPopup();
    }

    public void OnWallHackDetected()
    {
        Debug.Log("Wall hack Detected!");
        ShowUnwaterBehaviourPopup();

    }


    void CloseApp()
    {
        Application.Quit();
    }
}
