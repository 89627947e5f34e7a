/*
 * Returns a shuffled copy of an array through an out parameter and leaves the source unchanged.
 * The copy is shallow, so reference elements are shared.
 */
using System;
using UnityEngine;

namespace SystemExtension.Array
{
    public static class ArrayExtension
    {
        /// <summary>配列シャッフル
        /// </summary>
        public static void Shuffle<T>(out T[] array, T[] src)
        {
            // A null src throws here.
            array = (T[])src.Clone();
            if (array.Length <= 1)
            {
                return;
            }
            // フィッシャー・イェーツのシャッフル (Fisher-Yates shuffle)
            for (int i = array.Length; i > 1; --i)
            {
                int i1 = i - 1;
                int i2 = UnityEngine.Random.Range(0, i);
                T value1 = array[i1];
                array[i1] = array[i2];
                array[i2] = value1;
            }
        }
    }
}
