/*
 * Typed lookups on a non-generic Hashtable: one tests for a value of exactly type T, the other
 * copies out a value assignable to T.
 */
using System.Collections;

public static class HashtableExtensions
{
	public static bool ContainsKey<T>(this Hashtable ht, string key)
	{
		if (!string.IsNullOrEmpty(key) && ht.ContainsKey(key))
		{
			if (ht[key] != null)
			{
				// Exact match only, so a subclass of T fails here, unlike the is-check below.
				if (ht[key].GetType() == typeof(T))
				{
					return true;
				}
			}			
		}

		return false;
	}

	public static bool GetValueIfExists<T>(this Hashtable ht, string key, ref T val)
	{		
		if (ht.ContainsKey(key))
		{
			var itemVal = ht[key];

			// A key holding null counts as found and resets val to default.
			if (itemVal == null)
			{
				val = default(T);
				return true;
			}
			else
				if (itemVal is T)
				{
					val = (T)ht[key];
					return true;
				}
		}		

		return false;
	}
}
