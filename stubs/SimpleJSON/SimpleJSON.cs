// Stand-in for SimpleJSON (the rest of it beside the in-tree src/SimpleJSON/JSONArray.cs): the node base class
// with its parser, objects (JSONClass), values (JSONData, kept as text, written quoted) and the placeholder a
// missing key or index returns (JSONLazyCreator: equal to null; assigning to it adds it to its parent).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public enum JSONBinaryTag { Array = 1, Class = 2, Value = 3 }

    public class JSONNode
    {
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual string Key { get; set; }
        public virtual string Value { get { return ""; } set { } }
        public virtual int Count => 0;
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public virtual int AsInt
        {
            // When the text is not a whole number, this falls back to the float reading cut toward
            // zero, so "2.9" gives 2 here; SimpleJSON itself gives 0 for any text that is not an
            // integer.
            get { return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : (int)AsFloat; }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get { return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f; }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual JSONNode Remove(int aIndex) => null;
        public virtual JSONNode Remove(JSONNode aNode) => aNode;
        public override string ToString() => "JSONNode";
        public virtual string ToString(string aPrefix) => ToString();
        public virtual void Serialize(BinaryWriter aWriter) { }

        internal static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.Append('"').ToString();
        }

        public static JSONNode Parse(string aJSON)
        {
            int i = 0;
            JSONNode node = ParseValue(aJSON, ref i);
            SkipSpace(aJSON, ref i);
            if (i < aJSON.Length)
                throw new Exception("JSON Parse: unexpected '" + aJSON[i] + "' at " + i);
            return node;
        }

        static void SkipSpace(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
                i++;
        }

        static void Expect(string s, ref int i, char c)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length || s[i] != c)
                throw new Exception("JSON Parse: '" + c + "' expected at " + i);
            i++;
        }

        static JSONNode ParseValue(string s, ref int i)
        {
            SkipSpace(s, ref i);
            if (i >= s.Length)
                throw new Exception("JSON Parse: value expected at " + i);
            char c = s[i];
            if (c == '{')
            {
                var obj = new JSONClass();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == '}')
                {
                    i++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace(s, ref i);
                    if (i >= s.Length || s[i] != '"')
                        throw new Exception("JSON Parse: key expected at " + i);
                    string key = ParseString(s, ref i);
                    Expect(s, ref i, ':');
                    obj.Add(key, ParseValue(s, ref i));
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',')
                    {
                        i++;
                        continue;
                    }
                    Expect(s, ref i, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                var array = new JSONArray();
                i++;
                SkipSpace(s, ref i);
                if (i < s.Length && s[i] == ']')
                {
                    i++;
                    return array;
                }
                while (true)
                {
                    array.Add(null, ParseValue(s, ref i));
                    SkipSpace(s, ref i);
                    if (i < s.Length && s[i] == ',')
                    {
                        i++;
                        continue;
                    }
                    Expect(s, ref i, ']');
                    return array;
                }
            }
            if (c == '"')
                return new JSONData(ParseString(s, ref i));
            // Numbers, true, false, null: kept as their text.
            int start = i;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.'))
                i++;
            if (i == start)
                throw new Exception("JSON Parse: unexpected '" + c + "' at " + i);
            return new JSONData(s.Substring(start, i - start));
        }

        static string ParseString(string s, ref int i)
        {
            var sb = new StringBuilder();
            i++;
            while (true)
            {
                if (i >= s.Length)
                    throw new Exception("JSON Parse: unterminated string");
                char c = s[i++];
                if (c == '"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (i >= s.Length)
                    throw new Exception("JSON Parse: unterminated string");
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber));
                        i += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }

        public static implicit operator JSONNode(string s) => new JSONData(s);
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;

        // A missing key (JSONLazyCreator) compares equal to null, so `N["key"] != null` means "key present".
        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONLazyCreator)
                return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        readonly List<string> m_Keys = new List<string>();

        public override JSONNode this[string aKey]
        {
            get { return m_Dict.TryGetValue(aKey, out JSONNode n) ? n : new JSONLazyCreator(this, aKey); }
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            // An index out of range gives a placeholder that equals null and reads as empty text,
            // where SimpleJSON's JSONClass returns a real null.
            get { return aIndex >= 0 && aIndex < m_Keys.Count ? m_Dict[m_Keys[aIndex]] : new JSONLazyCreator(this); }
            // An index out of range adds the value under a generated key here, where SimpleJSON's
            // JSONClass ignores such a set.
            set { if (aIndex >= 0 && aIndex < m_Keys.Count) Add(m_Keys[aIndex], value); else Add(null, value); }
        }

        public override int Count => m_Keys.Count;

        public override void Add(string aKey, JSONNode aItem)
        {
            if (string.IsNullOrEmpty(aKey))
                aKey = Guid.NewGuid().ToString();
            if (!m_Dict.ContainsKey(aKey))
                m_Keys.Add(aKey);
            if (aItem != null)
                aItem.Key = aKey;
            m_Dict[aKey] = aItem;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Keys.Count)
                return null;
            string key = m_Keys[aIndex];
            JSONNode node = m_Dict[key];
            m_Keys.RemoveAt(aIndex);
            m_Dict.Remove(key);
            return node;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            int index = m_Keys.FindIndex(k => ReferenceEquals(m_Dict[k], aNode));
            return index < 0 ? null : Remove(index);
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (string key in m_Keys)
                    yield return m_Dict[key];
            }
        }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (string key in m_Keys)
                parts.Add(Quote(key) + ":" + m_Dict[key].ToString());
            return "{" + string.Join(", ", parts) + "}";
        }

        public override string ToString(string aPrefix)
        {
            var parts = new List<string>();
            foreach (string key in m_Keys)
                parts.Add("\n" + aPrefix + "   " + Quote(key) + " : " + m_Dict[key].ToString(aPrefix + "   "));
            return "{" + string.Join(",", parts) + "\n" + aPrefix + "}";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write(m_Keys.Count);
            foreach (string key in m_Keys)
            {
                aWriter.Write(key);
                m_Dict[key].Serialize(aWriter);
            }
        }
    }

    public class JSONData : JSONNode
    {
        string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData;
        }

        public override string Value
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public override string ToString() => Quote(m_Data ?? "");
        public override string ToString(string aPrefix) => ToString();

        /// <summary>
        /// Every value is written under the Value tag as text, where SimpleJSON writes values that
        /// read as int, float, double or bool under their own tags.
        /// </summary>
        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data ?? "");
        }
    }

    public class JSONLazyCreator : JSONNode
    {
        readonly JSONNode m_Node;
        readonly string m_Key;

        public JSONLazyCreator(JSONNode aNode)
        {
            m_Node = aNode;
        }

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        // Assigning a value turns the placeholder into a real entry of its parent.
        void Set(JSONNode aValue)
        {
            m_Node.Add(m_Key, aValue);
        }

        public override string Value
        {
            get { return ""; }
            set { Set(new JSONData(value)); }
        }

        public override int AsInt
        {
            // Reading AsInt or AsFloat of a missing key gives 0 and adds nothing, where
            // SimpleJSON's placeholder also adds the key to its parent with 0 on such a read.
            get { return 0; }
            set { Set(new JSONData(value.ToString(CultureInfo.InvariantCulture))); }
        }

        public override float AsFloat
        {
            get { return 0f; }
            set { Set(new JSONData(value.ToString("R", CultureInfo.InvariantCulture))); }
        }

        public override string ToString() => "";
    }
}
