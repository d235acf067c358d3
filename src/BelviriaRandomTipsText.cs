/*
 * Shows a random loading tip each time the object is enabled, leaving the text unchanged when no
 * tips asset or tips exist.
 */
using UnityEngine;
using TMPro;
using System;

public class BelviriaRandomTipsText : MonoBehaviour
{
    public TextMeshProUGUI text;

    public SOGameLoadingTips tipsSO;

    private void OnEnable()
    {
        InitalizeTipsText();
    }

    public void InitalizeTipsText()
    {
        if(tipsSO != null && tipsSO.tips != null && tipsSO.tips.Length > 0)
            text.text = tipsSO.tips[UnityEngine.Random.Range(0, tipsSO.tips.Length)];
    }
}
