// Stand-in for the community "Advanced C# Messenger" script (global namespace): nothing in the build adds a listener,
// so a Broadcast finds none, and with REQUIRE_LISTENER an event nobody listens to is an error, as in the script.
using System;

public enum MessengerMode { DONT_REQUIRE_LISTENER, REQUIRE_LISTENER }

public class BroadcastException : Exception { public BroadcastException(string msg) : base(msg) { } }

public static class Messenger
{
    public static void Broadcast(string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER) => NoListener(eventType, mode);

    internal static void NoListener(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER)
            throw new BroadcastException("Broadcasting message " + eventType + " but no listener found.");
    }
}

public static class Messenger<T>
{
    public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER) => Messenger.NoListener(eventType, mode);
}

public static class Messenger<T, U>
{
    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER) => Messenger.NoListener(eventType, mode);
}
