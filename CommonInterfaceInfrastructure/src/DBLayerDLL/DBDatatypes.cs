/*
 * Column data types; Varchar aliases String and Int aliases bigint.
 */
using System;

namespace DBLayerDLL
{
    public enum DBDatatypes
    {
        String,
        DateTime,
        bigint,
        Varchar = String,
        Int = bigint,
    }
}
