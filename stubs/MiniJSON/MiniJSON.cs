// Stand-in for MiniJSON (the JSON encoder the game sends quiz results with): writes lists, arrays, dictionaries, strings, numbers, booleans and null as JSON text.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
	public static string jsonEncode(object json)
	{
		StringBuilder sb = new StringBuilder();
		write(sb, json);
		return sb.ToString();
	}

	static void write(StringBuilder sb, object value)
	{
		if (value == null)
		{
			sb.Append("null");
		}
		else if (value is string || value is char)
		{
			writeString(sb, value.ToString());
		}
		else if (value is bool)
		{
			sb.Append((bool)value ? "true" : "false");
		}
		else if (value is IDictionary)
		{
			IDictionary dict = (IDictionary)value;
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dict)
			{
				if (!first)
				{
					sb.Append(',');
				}
				first = false;
				writeString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				sb.Append(':');
				write(sb, entry.Value);
			}
			sb.Append('}');
		}
		else if (value is IEnumerable)
		{
			sb.Append('[');
			bool first = true;
			foreach (object item in (IEnumerable)value)
			{
				if (!first)
				{
					sb.Append(',');
				}
				first = false;
				write(sb, item);
			}
			sb.Append(']');
		}
		else if (value is float || value is double)
		{
			sb.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is IConvertible && !(value is Enum) && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.Decimal)
		{
			sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else
		{
			writeString(sb, value.ToString());
		}
	}

	static void writeString(StringBuilder sb, string s)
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
