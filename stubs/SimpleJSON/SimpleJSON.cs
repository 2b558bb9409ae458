// Stand-in for SimpleJSON (the JSON library the game uses): parses JSON text into nodes through System.Text.Json and writes nodes back as JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>The tree of the text, or null when the text is empty or not JSON.</summary>
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
				{
					return JSONNode.FromElement(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	/// <summary>
	/// A node of the tree. A plain JSONNode is empty: Count 0, indexers give null. A missing key
	/// and a JSON null compare equal to null and cast to a null string.
	/// </summary>
	public class JSONNode
	{
		/// <summary>
		/// One shared node stands for every missing key or index, and writes through it are
		/// dropped, whereas SimpleJSON's lazy creator adds the key to its parent once something is
		/// assigned to it.
		/// </summary>
		internal static readonly JSONNode Missing = new JSONLeaf(null, JSONLeaf.Kind.Missing);

		public virtual JSONNode this[string key] { get { return null; } set { } }
		public virtual JSONNode this[int index] { get { return null; } set { } }
		public virtual int Count { get { return 0; } }

		/// <summary>Removes the entry at index and returns it, or null when there is none.</summary>
		public virtual JSONNode Remove(int index)
		{
			return null;
		}

		/// <summary>The value as text: a string unquoted, a number as written, else null.</summary>
		internal virtual string Text { get { return null; } }
		internal virtual bool IsNull { get { return false; } }

		public int AsInt
		{
			get
			{
				int i;
				if (int.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
				{
					return i;
				}
				// Text that is not a plain integer falls back to the double and truncates, so
				// "2.7" gives 2 and "1e3" gives 1000; SimpleJSON's AsInt gives 0 for any text that
				// does not parse as an integer.
				return (int)AsDouble;
			}
		}

		public float AsFloat
		{
			get
			{
				float f;
				return float.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
			}
		}

		public double AsDouble
		{
			get
			{
				double d;
				return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
			}
		}

		public JSONArray AsArray { get { return this as JSONArray; } }

		internal virtual void Write(StringBuilder sb)
		{
			sb.Append("{}");
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		public static implicit operator string(JSONNode node)
		{
			return node is null ? null : node.Text;
		}

		public static implicit operator JSONNode(string s)
		{
			return s == null ? new JSONLeaf(null, JSONLeaf.Kind.Null) : new JSONLeaf(s, JSONLeaf.Kind.String);
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			bool aNull = a is null || a.IsNull;
			// Against a string, the text is compared here, so a node holding "a" equals "a";
			// SimpleJSON compares by reference and gives false, except that a missing key equals
			// null.
			if (b is string)
			{
				return !aNull && a.Text == (string)b;
			}
			bool bNull = b is null || (b is JSONNode n && n.IsNull);
			return aNull && bNull;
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

		internal static JSONNode FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj[p.Name] = FromElement(p.Value);
					}
					return obj;
				case JsonValueKind.Array:
					JSONArray arr = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
					{
						arr.Add(FromElement(item));
					}
					return arr;
				case JsonValueKind.String:
					return new JSONLeaf(e.GetString(), JSONLeaf.Kind.String);
				case JsonValueKind.Number:
					return new JSONLeaf(e.GetRawText(), JSONLeaf.Kind.Number);
				case JsonValueKind.True:
					return new JSONLeaf("true", JSONLeaf.Kind.Bool);
				case JsonValueKind.False:
					return new JSONLeaf("false", JSONLeaf.Kind.Bool);
				default:
					return new JSONLeaf(null, JSONLeaf.Kind.Null);
			}
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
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
						{
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}
	}

	/// <summary>A string, number, boolean, JSON null, or the stand-in for a missing key.</summary>
	internal class JSONLeaf : JSONNode
	{
		internal enum Kind { String, Number, Bool, Null, Missing }

		readonly string text;
		readonly Kind kind;

		internal JSONLeaf(string text, Kind kind)
		{
			this.text = text;
			this.kind = kind;
		}

		// Reading through a missing or null value gives a missing value again.
		public override JSONNode this[string key] { get { return IsNull ? Missing : null; } set { } }
		public override JSONNode this[int index] { get { return IsNull ? Missing : null; } set { } }

		internal override string Text { get { return text; } }
		internal override bool IsNull { get { return kind == Kind.Null || kind == Kind.Missing; } }

		internal override void Write(StringBuilder sb)
		{
			if (kind == Kind.String)
			{
				WriteString(sb, text);
			}
			else
			{
				// Numbers and booleans are written bare, and null as null, while SimpleJSON's
				// older leaf node writes every value as a quoted string.
				sb.Append(IsNull ? "null" : text);
			}
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : Missing; }
			set
			{
				if (index >= 0 && index < items.Count)
				{
					items[index] = value ?? Missing;
				}
				else
				{
					Add(value);
				}
			}
		}

		public override int Count { get { return items.Count; } }

		public void Add(JSONNode node)
		{
			items.Add(node ?? Missing);
		}

		public override JSONNode Remove(int index)
		{
			if (index < 0 || index >= items.Count)
			{
				return null;
			}
			JSONNode node = items[index];
			items.RemoveAt(index);
			return node;
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	/// <summary>An object: values by key, kept in the order they were added.</summary>
	public class JSONClass : JSONNode
	{
		readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				return key != null && items.TryGetValue(key, out node) ? node : Missing;
			}
			set
			{
				if (key != null)
				{
					items[key] = value ?? Missing;
				}
			}
		}

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items.GetAt(index).Value : Missing; }
			set
			{
				if (index >= 0 && index < items.Count)
				{
					items.SetAt(index, value ?? Missing);
				}
			}
		}

		public override int Count { get { return items.Count; } }

		public override JSONNode Remove(int index)
		{
			if (index < 0 || index >= items.Count)
			{
				return null;
			}
			JSONNode node = items.GetAt(index).Value;
			items.RemoveAt(index);
			return node;
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			bool first = true;
			foreach (KeyValuePair<string, JSONNode> pair in items)
			{
				if (!first)
				{
					sb.Append(',');
				}
				first = false;
				WriteString(sb, pair.Key);
				sb.Append(':');
				pair.Value.Write(sb);
			}
			sb.Append('}');
		}
	}
}
