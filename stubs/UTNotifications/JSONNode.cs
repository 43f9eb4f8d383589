// Stand-in for UTNotifications' bundled JSON node base (JSONNode, JSONArray, JSONData, JSONLazyCreator): Parse reads through Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UTNotifications
{
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
    }

    /// <summary>
    /// Base of every node; an object is src's JSONClass.
    /// </summary>
    public class JSONNode
    {
        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual JSONNode this[int aIndex] { get { return null; } set { } }

        public virtual int Count { get { return 0; } }

        /// <summary>
        /// The text of a value node ("" for anything else).
        /// </summary>
        public virtual string Value { get { return string.Empty; } set { } }

        public virtual void Add(string aKey, JSONNode aItem) { }

        public virtual JSONNode Remove(string aKey) { return null; }

        public virtual JSONNode Remove(int aIndex) { return null; }

        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public override string ToString() { return string.Empty; }

        public virtual string ToString(string aPrefix) { return ToString(); }

        public virtual void Serialize(BinaryWriter aWriter) { }

        /// <summary>
        /// Escapes a string for a JSON string literal (without the quotes).
        /// </summary>
        public static string Escape(string aText)
        {
            var result = new StringBuilder();
            foreach (char c in aText ?? string.Empty)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '\"': result.Append("\\\""); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            result.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            result.Append(c);
                        break;
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Parses JSON text with Newtonsoft.Json: objects become JSONClass, arrays JSONArray, other
        /// values JSONData.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            // Parses through Newtonsoft.Json rather than SimpleJSON's own reader, so malformed
            // text throws Newtonsoft.Json's JsonReaderException.
            using (var reader = new JsonTextReader(new StringReader(aJSON)))
            {
                // Dates stay the strings they were written as.
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Decimal;
                return FromToken(JToken.ReadFrom(reader));
            }
        }

        private static JSONNode FromToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var node = new JSONClass();
                    foreach (var property in ((JObject)token).Properties())
                    {
                        node[property.Name] = FromToken(property.Value);
                    }
                    return node;
                case JTokenType.Array:
                    var array = new JSONArray();
                    foreach (var item in (JArray)token)
                    {
                        array.Add(null, FromToken(item));
                    }
                    return array;
                case JTokenType.String:
                    return new JSONData((string)token);
                default:
                    return new JSONData(token.ToString(Formatting.None), false);
            }
        }
    }

    /// <summary>
    /// Overrides no Remove, so removing from an array here removes nothing and returns null (or the
    /// node passed), unlike SimpleJSON.
    /// </summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= m_List.Count ? null : m_List[aIndex]; }
            // Setting an index outside the list is ignored, whereas SimpleJSON's JSONArray appends
            // the value.
            set
            {
                if (aIndex >= 0 && aIndex < m_List.Count)
                    m_List[aIndex] = value;
            }
        }

        public override int Count { get { return m_List.Count; } }

        public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem); }

        public override IEnumerable<JSONNode> Childs { get { return m_List; } }

        public override string ToString()
        {
            var items = new List<string>();
            foreach (var item in m_List)
                items.Add(item.ToString());
            return "[" + string.Join(", ", items) + "]";
        }

        public override string ToString(string aPrefix)
        {
            var items = new List<string>();
            foreach (var item in m_List)
                items.Add("\n" + aPrefix + "   " + item.ToString(aPrefix + "   "));
            return "[ " + string.Join(", ", items) + "\n" + aPrefix + "]";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            foreach (var item in m_List)
                item.Serialize(aWriter);
        }
    }

    /// <summary>
    /// A value: a string, or the literal text of a number, true, false or null.
    /// </summary>
    public class JSONData : JSONNode
    {
        private string m_Data;
        private bool m_IsString;

        public JSONData(string aData) : this(aData, true) { }

        internal JSONData(string aData, bool aIsString)
        {
            m_Data = aData;
            m_IsString = aIsString;
        }

        public override string Value
        {
            get { return m_Data; }
            set
            {
                m_Data = value;
                m_IsString = true;
            }
        }

        public override string ToString()
        {
            // Non-string values print without quotes here, while SimpleJSON's JSONData quotes
            // every value.
            return m_IsString ? "\"" + Escape(m_Data) + "\"" : m_Data;
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Value);
            aWriter.Write(m_Data ?? string.Empty);
        }
    }

    /// <summary>
    /// What reading a missing key of a JSONClass gives: empty; setting its Value adds the key.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        private readonly JSONNode m_Node;
        private readonly string m_Key;

        /// <summary>
        /// Only setting Value adds the key; unlike SimpleJSON's lazy creator, its indexers give
        /// null and it does not compare equal to null.
        /// </summary>
        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        public override string Value
        {
            get { return string.Empty; }
            set { m_Node[m_Key] = new JSONData(value); }
        }
    }
}
