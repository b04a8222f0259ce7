using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ---- SimpleJSON (JSONArray.cs is present in the tree; the rest of SimpleJSON.cs is missing) ----
namespace SimpleJSON
{
    public enum JSONBinaryTag { Array = 1 }

    public class JSONNode
    {
        public virtual JSONNode this[int aIndex] { get => throw null; set => throw null; }
        public virtual JSONNode this[string aKey] { get => throw null; set => throw null; }
        public virtual string Key { get => throw null; set => throw null; }
        public virtual string Value => throw null;
        public virtual int Count => throw null;
        public virtual IEnumerable<JSONNode> Childs => throw null;
        public virtual int AsInt { get => throw null; set => throw null; }
        public virtual float AsFloat { get => throw null; set => throw null; }
        public virtual void Add(string aKey, JSONNode aItem) => throw null;
        public virtual JSONNode Remove(int aIndex) => throw null;
        public virtual JSONNode Remove(JSONNode aNode) => throw null;
        public virtual string ToString(string aPrefix) => throw null;
        public virtual void Serialize(System.IO.BinaryWriter aWriter) => throw null;
        public static JSONNode Parse(string aJSON) => throw null;
        public static implicit operator JSONNode(string s) => throw null;
        public static implicit operator string(JSONNode d) => throw null;
        // SimpleJSON overloads == so a JSONLazyCreator (missing key) compares equal to null;
        // Analytics/ScriptLevelUpdater rely on `N["key"] != null` meaning "key present".
        public static bool operator ==(JSONNode a, object b) => throw null;
        public static bool operator !=(JSONNode a, object b) => throw null;
    }

    public class JSONClass : JSONNode
    {
    }

    public class JSONLazyCreator : JSONNode
    {
        public JSONLazyCreator(JSONNode aNode) => throw null;
    }
}
