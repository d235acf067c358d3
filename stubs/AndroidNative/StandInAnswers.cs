// Stand-in for the outside services' asynchronous answers (Unity Ads, Android Native billing and Google Play):
// an answer queued now is delivered on the next frame of StandInPlayer, as the real services answer later.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class StandInAnswers
{
    static readonly List<Action> pending = new List<Action>();

    static StandInAnswers()
    {
        StandInPlayer.OnFrame += Deliver;
        StandInPlayer.OnReset += pending.Clear;
    }

    public static void NextFrame(Action answer) { pending.Add(answer); }

    static void Deliver()
    {
        if (pending.Count == 0) return;
        var now = pending.ToArray();
        pending.Clear();
        foreach (var answer in now) StandInPlayer.Guard(answer);
    }
}
