// Stand-in for SimpleJSON (the classic API with JSONClass), written from the game's calls: nodes that
// read and write JSON text; a missing key reads as an empty node that adds itself to its parent when set.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[string key]
		{
			// Reading a key on a node that is not an object gives an empty node here. That node
			// reads as "" and equals null, where SimpleJSON gives a plain null.
			get { return new JSONLazyCreator(null, null); }
			set { }
		}

		public virtual JSONNode this[int index]
		{
			get { return new JSONLazyCreator(null, null); }
		}

		public virtual string Value
		{
			get { return ""; }
			set { }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual void Add(JSONNode item)
		{
		}

		public int AsInt
		{
			get
			{
				int v;
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
			}
			set { Set(new JSONData(value.ToString(CultureInfo.InvariantCulture), false)); }
		}

		public float AsFloat
		{
			get
			{
				float v;
				return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
			}
		}

		public double AsDouble
		{
			set { Set(new JSONData(value.ToString(CultureInfo.InvariantCulture), false)); }
		}

		public bool AsBool
		{
			get
			{
				bool v;
				return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
			}
			set { Set(new JSONData(value ? "true" : "false", false)); }
		}

		public JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		// a value set through AsInt, AsBool...: stored in place, or by the empty node into its parent
		internal virtual void Set(JSONData data)
		{
			Value = data.Value;
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s, true);
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONLazyCreator)
				return true;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s) {
				if (c == '"' || c == '\\')
					sb.Append('\\').Append(c);
				else if (c < ' ')
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				else
					sb.Append(c);
			}
			return sb.Append('"').ToString();
		}
	}

	public class JSONData : JSONNode
	{
		string value;
		bool quoted;

		public JSONData(string value, bool quoted)
		{
			this.value = value;
			this.quoted = quoted;
		}

		public override string Value
		{
			get { return value; }
			set
			{
				this.value = value;
				quoted = true;
			}
		}

		internal override void Set(JSONData data)
		{
			value = data.value;
			quoted = data.quoted;
		}

		public override string ToString()
		{
			if (value == null)
				return "null";
			return quoted ? Quote(value) : value;
		}
	}

	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string key]
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> item in items)
					if (item.Key == key)
						return item.Value;
				return new JSONLazyCreator(this, key);
			}
			set
			{
				int i = items.FindIndex(item => item.Key == key);
				if (i >= 0)
					items[i] = new KeyValuePair<string, JSONNode>(key, value);
				else
					items.Add(new KeyValuePair<string, JSONNode>(key, value));
			}
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override string ToString()
		{
			return "{" + string.Join(",", items.Select(item => Quote(item.Key) + ":" + item.Value.ToString())) + "}";
		}
	}

	public class JSONArray : JSONNode, IEnumerable
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			// An index out of range gives an empty node with no parent, so a value set on it is
			// dropped. SimpleJSON appends such a value to the array.
			get { return index >= 0 && index < items.Count ? items[index] : new JSONLazyCreator(null, null); }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override void Add(JSONNode item)
		{
			items.Add(item);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public override string ToString()
		{
			return "[" + string.Join(",", items.Select(item => item.ToString())) + "]";
		}
	}

	// the empty node a missing key reads as: "" and 0, equal to null, and added to its parent once set
	class JSONLazyCreator : JSONNode
	{
		readonly JSONNode parent;
		readonly string key;

		public JSONLazyCreator(JSONNode parent, string key)
		{
			this.parent = parent;
			this.key = key;
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this, aKey); }
			set
			{
				JSONClass node = new JSONClass();
				node[aKey] = value;
				Attach(node);
			}
		}

		public override string Value
		{
			get { return ""; }
			set { Attach(new JSONData(value, true)); }
		}

		internal override void Set(JSONData data)
		{
			Attach(data);
		}

		void Attach(JSONNode node)
		{
			if (parent != null)
				parent[key] = node;
		}

		public override string ToString()
		{
			return "";
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			using (JsonDocument doc = JsonDocument.Parse(aJSON))
				return Convert(doc.RootElement);
		}

		static JSONNode Convert(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				JSONClass obj = new JSONClass();
				foreach (JsonProperty p in e.EnumerateObject())
					obj[p.Name] = Convert(p.Value);
				return obj;
			case JsonValueKind.Array:
				JSONArray array = new JSONArray();
				foreach (JsonElement item in e.EnumerateArray())
					array.Add(Convert(item));
				return array;
			case JsonValueKind.String:
				return new JSONData(e.GetString(), true);
			default:
				return new JSONData(e.GetRawText(), false);
			}
		}
	}
}
