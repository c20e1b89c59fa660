/*
 * Extension helpers on IList for the empty test, end access, a random pick and stack-style use of
 * the tail.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListUtils
{
    public static bool IsNullOrEmpty<T>(this IList<T> list)
    {
        if (list != null && list.Count > 0)
        {
            return false;
        }
        return true;
    }

    public static T FirstObject<T>(this IList<T> list)
    {
        // No check that the list has items, unlike AnyObject.
        return list[0];
    }

    public static T LastObject<T>(this IList<T> list)
    {
        return list[list.Count - 1];
    }

    public static T AnyObject<T>(this IList<T> list)
    {
        if (list.Count == 0)
        {
            return default(T);
        }

        // The int overload of Random.Range excludes its maximum, so the index stays within
        // 0..Count-1.
        return list[Random.Range(0, list.Count)];
    }

    public static T RemoveLast<T>(this IList<T> list)
    {
        int index = list.Count - 1;
        if (index >= 0)
        {
            var ret = list[index];
            list.RemoveAt(index);
            return ret;
        }
        return default(T);
    }

    public static void Push<T>(this IList<T> list, T item)
    {
        list.Add(item);
    }

    /// <summary>
    /// Same as RemoveLast: takes the item from the tail and returns default when the list is empty.
    /// </summary>
    public static T Pop<T>(this IList<T> list)
    {
        int index = list.Count - 1;
        if (index >= 0)
        {
            var ret = list[index];
            list.RemoveAt(index);
            return ret;
        }
        return default(T);
    }
};
