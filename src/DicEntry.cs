using System.Collections.Generic;

/// <summary>
/// One node of the shared game data: a whole number (read as both i and f), a number, a string, a
/// bool, a list or a dictionary.
/// </summary>
public class DicEntry
{
	public enum EntryType { INT, FLOAT, STRING, BOOL, LIST, DICT, NULL }

	public EntryType type = EntryType.NULL;
	public int i;
	public float f;
	public string s = string.Empty;
	public bool b;
	public List<DicEntry> l;
	public Dictionary<string, DicEntry> d;

	/// <summary>
	/// Builds the node from what MiniJSON gives: long, double, string, bool, List or Dictionary.
	/// </summary>
	public DicEntry(object aValue)
	{
		if (aValue is long)
		{
			type = EntryType.INT;
			i = (int)(long)aValue;
			f = i;
		}
		else if (aValue is double)
		{
			type = EntryType.FLOAT;
			f = (float)(double)aValue;
			i = (int)f;
		}
		else if (aValue is string)
		{
			type = EntryType.STRING;
			s = (string)aValue;
		}
		else if (aValue is bool)
		{
			type = EntryType.BOOL;
			b = (bool)aValue;
		}
		else if (aValue is List<object>)
		{
			type = EntryType.LIST;
			l = new List<DicEntry>();
			foreach (object tItem in (List<object>)aValue)
			{
				l.Add(new DicEntry(tItem));
			}
		}
		else if (aValue is Dictionary<string, object>)
		{
			type = EntryType.DICT;
			d = new Dictionary<string, DicEntry>();
			foreach (KeyValuePair<string, object> tPair in (Dictionary<string, object>)aValue)
			{
				d[tPair.Key] = new DicEntry(tPair.Value);
			}
		}
	}
}
