/*
 * Object node of a small JSON tree that keeps named children in a dictionary. It supports lookup
 * by key or by position, removal by key, position or node, enumeration, compact and indented text
 * output, and binary serialization. Reading a missing key returns a JSONLazyCreator bound to this
 * node and key, not null. Positional access outside the range returns null. JSON.Parse forwards to
 * JSONNode.Parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UTNotifications
{
    public class JSONClass : JSONNode, IEnumerable
    {
        /// <summary>
        /// Positional members use ElementAt, which walks the dictionary's enumeration order and
        /// costs linear time on every call.
        /// </summary>
        private Dictionary<string, JSONNode> m_Dict
            = new Dictionary<string, JSONNode>();

        public JSONClass() { }

        public override JSONNode this[string aKey]
        {
            get
            {
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set
            {
                // Assigning to an existing key replaces its value, and assigning to a new key adds
                // it, so duplicate keys never throw here.
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;

                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;

                // The key at that position is looked up first, so the entry is replaced in place
                // and Count does not change.
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count => m_Dict.Count;

        public override void Add(string aKey, JSONNode aItem)
        {
            // A null or empty key gets a fresh GUID string, so keyless items are still stored and
            // never collide; for example, Add("", x) then Add("", y) leaves two entries.
            if (!string.IsNullOrEmpty(aKey))
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
            // A missing key returns null instead of throwing.
            if (!m_Dict.ContainsKey(aKey))
                return null;

            JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;

            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                // Takes the first entry whose value == aNode; First throws when nothing matches,
                // and the catch turns that into a null return.
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (KeyValuePair<string,JSONNode> N in m_Dict)
                    yield return N.Value;
            }
        }

        /// <summary>
        /// Non-generic enumeration yields whole KeyValuePair entries, while Childs yields only the
        /// values.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string,JSONNode> N in m_Dict)
                yield return N;
        }

        public override string ToString()
        {
            string result = "{";
            foreach (KeyValuePair<string,JSONNode> N in m_Dict)
            {
                // A separator is needed once a pair follows the brace: after the first pair the
                // string is longer than 2, for example {"a":1 has length 6.
                if (result.Length > 2)
                    result += ", ";

                result += "\"" + Escape(N.Key) + "\":" + N.Value.ToString();
            }
            result += "}";
            return result;
        }

        public override string ToString(string aPrefix)
        {
            string result = "{ ";
            foreach (KeyValuePair<string,JSONNode> N in m_Dict)
            {
                // The same check with a two-character "{ " opening, so the threshold here is 3.
                if (result.Length > 3)
                    result += ", ";

                // Each entry starts on its own line, indented three spaces past aPrefix, and the
                // nested value gets that deeper prefix.
                result += "\n" + aPrefix + "   ";
                result += "\"" + Escape(N.Key) +"\" : " + N.Value.ToString(aPrefix+"   ");
            }
            result += "\n" + aPrefix + "}";
            return result;
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            // Binary layout: the Class tag byte, an int entry count, then for each entry the
            // length-prefixed key string followed by the child's own serialized form.
            aWriter.Write((byte)JSONBinaryTag.Class);

            aWriter.Write(m_Dict.Count);
            foreach(var k in m_Dict.Keys)
            {
                aWriter.Write(k);
                m_Dict[k].Serialize(aWriter);
            }
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
