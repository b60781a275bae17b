/*
 * Returns a randomly shuffled copy of a list by Fisher–Yates swapping; the list passed in is never
 * changed.
 */
using System.Collections.Generic;

public static class BreakRankExtensions
{
    /// <summary>
    /// A shuffled copy of the list.
    /// </summary>
    public static List<T> BreakRank<T>(this List<T> list)
    {
        List<T> result = new List<T>(list);
        for (int i = result.Count - 1; i > 0; i--)
        {
            // Range excludes its maximum, so j runs from 0 to i, and j equal to i leaves the item
            // where it is.
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = result[i];
            result[i] = result[j];
            result[j] = temp;
        }
        return result;
    }
}
