// Stand-in for the Google Play Games events API: counts the increments in memory, sends nothing.
using System.Collections.Generic;

public static class PlayEvents
{
    public static readonly Dictionary<string, int> Counts = new Dictionary<string, int>();

    public static void IncrementEvent(string eventId, int steps)
    {
        Counts.TryGetValue(eventId, out int count);
        Counts[eventId] = count + steps;
    }
}
