/*
 * Holds one static dictionary mapping string keys to integer counts.
 */
using System.Collections.Generic;

class CounterStore
{
    internal static Dictionary<string, int> HitCounts;
}
