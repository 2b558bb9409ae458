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
			SimpleJSON.JSONNode.WriteString(sb, value.ToString());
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
				SimpleJSON.JSONNode.WriteString(sb, Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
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
			SimpleJSON.JSONNode.WriteString(sb, value.ToString());
		}
	}

}
