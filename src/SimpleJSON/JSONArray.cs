/*
 * Represents a JSON array as an ordered list of nodes. A read past either end, and any read by
 * string key, returns a JSONLazyCreator tied to this array instead of failing. Writes at an
 * out-of-range index, and writes by string key, append to the end. Text output comes in a compact
 * and an indented form. Serialize writes the binary form: the array tag, the element count, and
 * then each element in order.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex] 
        { 
            get 
            {
                // For a 2-element array, reading this[5] gives a lazy creator. Assigning this[5] =
                // x appends x at index 2, not at 5.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex]; 
            }
            set 
            { 
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value; 
            }
        }
        public override JSONNode this[string aKey] 
        { 
            get { return new JSONLazyCreator(this); }
            // The key is ignored and the value is simply appended.
            set { m_List.Add(value); }
        }
        public override int Count 
        { 
            get { return m_List.Count; } 
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
            // The key is stored on the item, but lookups on an array never use it.
            aItem.Key = aKey;
        }

        public override JSONNode Remove(int aIndex)
        {
            // An out-of-range index returns null and leaves the list unchanged.
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }
        public override JSONNode Remove(JSONNode aNode)
        {
            // The node is returned even when it was not in the list.
            m_List.Remove(aNode);
            return aNode;
        }


        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }
        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode N in m_List)
                yield return N;
        }

        public override string ToString()
        {
            string result = "[ ";
            foreach (JSONNode N in m_List)
            {
                // The opening "[ " is 2 characters, so a comma is written only once an element has
                // been added.
                if (result.Length > 2)
                    result += ", ";
                result += N.ToString();
            }
            result += " ]";
            return result;
        }
        public override string ToString(string aPrefix)
        {
            string result = "[ ";
            foreach (JSONNode N in m_List)
            {
                // Each element adds a newline and an indent, so the length passes 3 only after the
                // first element, and commas land between elements.
                if (result.Length > 3)
                    result += ", ";
                result += "\n" + aPrefix + "   ";
                result += N.ToString(aPrefix + "   ");
            }
            result += "\n" + aPrefix + "]";
            return result;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            // Elements write themselves recursively, so nested arrays and objects follow their own
            // tags.
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            for (int i = 0; i < m_List.Count; i++)
            {
                m_List[i].Serialize(aWriter);
            }
        }
    }
}
