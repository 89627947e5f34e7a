/*
 * Peek and dequeue variants that return default(T) on an empty queue instead of throwing, so an
 * empty queue looks the same as a stored default value.
 */
using System;
using System.Collections.Generic;

namespace SystemExtension.Collections.Generic.Queue
{
    public static class Extension
    {
        public static T PeekTry<T>(this Queue<T> instance)
        {
            if (instance.Count <= 0)
            {
                return default(T);
            }
            return instance.Peek();
        }

        public static T DequeueTry<T>(this Queue<T> instance)
        {
            if (instance.Count <= 0)
            {
                return default(T);
            }
            return instance.Dequeue();
        }

    }
}
