// Stand-in for Stan's Assets Android Native pop-ups and share intents (AndroidDialog, AndroidMessage, AN_PoupsProxy,
// AndroidSocialGate): nothing native opens; each call prints what it was asked, and no dialog is ever answered.
using System;
using UnityEngine;

public enum AndroidDialogResult { YES,  }

public abstract class BaseAndroidPopup
{
    public event Action<AndroidDialogResult> ActionComplete = delegate { };
}

public class AndroidDialog : BaseAndroidPopup
{
    public static AndroidDialog Create(string title, string message)
    {
        Debug.Log("AndroidNative: dialog " + title + ": " + message);
        return new AndroidDialog();
    }
}

public class AndroidMessage : BaseAndroidPopup
{
    public static AndroidMessage Create(string title, string message)
    {
        Debug.Log("AndroidNative: message " + title + ": " + message);
        return new AndroidMessage();
    }
}

public class AN_PoupsProxy
{
    public static void showMessage(string title, string message) { Debug.Log("AndroidNative: message " + title + ": " + message); }
}

public class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, string packageNamePattern = "")
    {
        Debug.Log("AndroidNative: share " + caption + ": " + message + " [" + packageNamePattern + "]");
    }

    /// <summary>
    /// The texture is not used here, where the plug-in attaches it to the share.
    /// </summary>
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = "")
    {
        Debug.Log("AndroidNative: share " + caption + ": " + message + " with image [" + packageNamePattern + "]");
    }

    /// <summary>
    /// The caption and texture are ignored here; only the subject, address and message are printed.
    /// </summary>
    public static void SendMail(string caption, string message, string subject, string email, Texture2D texture = null)
    {
        Debug.Log("AndroidNative: mail " + subject + " to " + email + ": " + message);
    }
}
