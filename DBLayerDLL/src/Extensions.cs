/*
 * Extension testing whether a value is in a list via List.Contains.
 */
using System;
using System.Collections.Generic;

namespace DBLayerDLL
{
   public static class Extensions
    {
        public static bool In<T>(this T source, List<T> list)
        {
            return list.Contains(source);
        }
    }
}
