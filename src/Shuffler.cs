/*
 * Shuffles the list in place, walking from the last slot down to the second and swapping each with
 * a randomly chosen slot.
 */
using System.Collections.Generic;

public static class Shuffler
{
    public static void Shuffle<T>(List<T> list)
    {
        for (int index = list.Count - 1; index > 0; index--)
        {
            int other = (int)(UnityEngine.Random.value * (index + 1));
            T item = list[index];
            list[index] = list[other];
            list[other] = item;
        }
    }
}
