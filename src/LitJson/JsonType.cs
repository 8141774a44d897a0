/*
 * Kinds of JSON value, with None first so the default is 0.
 */
using System;

namespace LitJson
{
    public enum JsonType
    {
        None,

        Object,
        Array,
        String,
        Int,
        Float,
        Long,
        Double,
        Boolean
    }
}
