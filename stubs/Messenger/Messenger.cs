// Stand-in for the community "Advanced C# Messenger" script (global namespace): listeners are kept per event name;
// Broadcast calls them, and with REQUIRE_LISTENER an event nobody listens to is an error, as in the script.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MessengerMode { DONT_REQUIRE_LISTENER, REQUIRE_LISTENER }

public class BroadcastException : Exception { public BroadcastException(string msg) : base(msg) { } }
public class ListenerException : Exception { public ListenerException(string msg) : base(msg) { } }

static class MessengerTable
{
    static readonly Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();
    static MessengerTable() { StandInPlayer.OnReset += table.Clear; }

    internal static void Add(string eventType, Delegate listener)
    {
        if (table.TryGetValue(eventType, out var d) && d != null && d.GetType() != listener.GetType())
            throw new ListenerException("Attempting to add listener with inconsistent signature for event type " + eventType
                + ". Current listeners have type " + d.GetType().Name + " and listener being added has type " + listener.GetType().Name);
        table[eventType] = Delegate.Combine(d, listener);
    }

    /// <summary>The listeners of that event as T, or null when there are none (an error under REQUIRE_LISTENER).</summary>
    internal static T Get<T>(string eventType, MessengerMode mode) where T : Delegate
    {
        if (!table.TryGetValue(eventType, out var d) || d == null)
        {
            if (mode == MessengerMode.REQUIRE_LISTENER)
                throw new BroadcastException("Broadcasting message " + eventType + " but no listener found.");
            return null;
        }
        return d as T ?? throw new BroadcastException("Broadcasting message " + eventType
            + " but listeners have a different signature than the broadcaster (" + d.GetType().Name + ").");
    }
}

public static class Messenger
{
    public static void AddListener(string eventType, Action handler) => MessengerTable.Add(eventType, handler);
    public static void Broadcast(string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
        => MessengerTable.Get<Action>(eventType, mode)?.Invoke();
}

public static class Messenger<T>
{
    public static void AddListener(string eventType, Action<T> handler) => MessengerTable.Add(eventType, handler);
    public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
        => MessengerTable.Get<Action<T>>(eventType, mode)?.Invoke(arg1);
}

public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Action<T, U> handler) => MessengerTable.Add(eventType, handler);
    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER)
        => MessengerTable.Get<Action<T, U>>(eventType, mode)?.Invoke(arg1, arg2);
}
