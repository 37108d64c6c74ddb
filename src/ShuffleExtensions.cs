using System.Collections.Generic;
using UnityEngine;

public static class ShuffleExtensions
{
    /// <summary>
    /// Puts the list in a random order in place (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
    }

    /// <summary>
    /// Puts the grid's children in a random child order, which Reposition then lays out.
    /// </summary>
    public static void Shuffle(this UIGrid grid)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            children.Add(grid.transform.GetChild(i));
        }
        children.Shuffle();
        for (int i = 0; i < children.Count; i++)
        {
            children[i].SetSiblingIndex(i);
        }
    }
}
