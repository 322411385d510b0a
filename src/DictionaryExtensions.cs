using System;
using System.Collections.Generic;
using System.Text;

public static class DictionaryExtensions
{
	/// <summary>
	/// A stored null counts as found and sets val to default; a wrong type leaves val unchanged.
	/// </summary>
	public static bool GetValueIfExists<T>(this Dictionary<string, object> dict, string key, ref T val)
	{
		if (dict.ContainsKey(key))
		{
			var itemVal = dict[key];

			if (itemVal == null)
			{
				val = default(T);
				return true;
			}
			else if (itemVal is T)
			{
				val = (T)itemVal;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Gives "?key=value&key2=value2" with escaped values, or "" for an empty dictionary. A null
	/// value gives an empty value.
	/// </summary>
	public static string ToURLString(this Dictionary<string, object> dict)
	{
		var builder = new StringBuilder();

		foreach (var pair in dict)
		{
			builder.Append(builder.Length == 0 ? "?" : "&");
			builder.Append(pair.Key);
			builder.Append("=");

			if (pair.Value != null)
			{
				builder.Append(Uri.EscapeDataString(pair.Value.ToString()));
			}
		}

		return builder.ToString();
	}
}
