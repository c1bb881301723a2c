/*
 * Holds a serializable string key paired with an integer value.
 */
using System;

namespace BelvaNex
{
    [Serializable]
    public class TestProto
    {
        public string Key { get; set; }
        public int Value { get; set; }
    }
}
