/*
 * Adds in-place shuffling, summing and counting for List<T>. Shuffle reorders the list itself
 * using UnityEngine.Random, while SumIf and CountIf return 0 for a null or empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SystemExtension.Collections.Generic.List
{
    public static class Extension
    {
        /// <summary>リストシャッフル
        /// </summary>
        public static void Shuffle<T>(this List<T> instance)
        {
            // A null list throws here, unlike in SumIf and CountIf.
            if (instance.Count <= 1)
            {
                return;
            }
            // フィッシャー・イェーツのシャッフル (Fisher-Yates shuffle)
            for (int i = instance.Count; i > 1; --i)
            {
                int i1 = i - 1;
                // The integer Range excludes i, so i2 falls in 0..i1 and may equal i1. For 3
                // items, slot 2 swaps with one of 0..2, then slot 1 swaps with one of 0..1.
                int i2 = UnityEngine.Random.Range(0, i);
                T value1 = instance[i1];
                instance[i1] = instance[i2];
                instance[i2] = value1;
            }
        }

        public static int SumIf<T>(this List<T> instance, Func<T, int> function)
        {
            if ((instance == null) || (instance.Count <= 0))
            {
                return 0;
            }
            int ret = 0;
            for (int i = 0; i < instance.Count; ++i)
            {
                ret += function(instance[i]);
            }
            return ret;
        }

        public static int CountIf<T>(this List<T> instance, Predicate<T> function)
        {
            if ((instance == null) || (instance.Count <= 0))
            {
                return 0;
            }
            int ret = 0;
            for (int i = 0; i < instance.Count; ++i)
            {
                if (function(instance[i]))
                {
                    ++ret;
                }
            }
            return ret;
        }
    }
}
