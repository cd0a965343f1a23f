/*
 * Pairs a numeric location type with a description, with defaults of 0 and empty text.
 */
using System;

namespace DispatcherUI
{
    public class MapLocationType
    {
        public int Type;
        public string Desc;

        public MapLocationType()
        {
            Type = 0;
            Desc = string.Empty;
        }
    }
}
