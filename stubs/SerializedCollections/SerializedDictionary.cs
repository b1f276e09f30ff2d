// Stand-in for Serialized Dictionary (a dictionary the Unity inspector can edit): a plain
// Dictionary marked serializable.
using System;
using System.Collections.Generic;

namespace AYellowpaper.SerializedCollections
{
    [Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
