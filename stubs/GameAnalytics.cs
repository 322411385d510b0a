// Stand-in for the GameAnalytics Unity SDK: only the pieces src/GA_Archive.cs and
// src/GA_Business.cs call, written from those callers. Nothing is sent: the analytics server is
// not rebuilt, so queued events just stay in GA_Queue.Items. The ad service behind GA_AdSupport
// is not rebuilt either.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GA_Settings
{
    public int ArchiveMaxFileSize = 2000;  // bytes
    public string CustomArea = string.Empty;
}

public static class GA
{
    public static GA_Settings SettingsGA { get; } = new GA_Settings();
}

public static class GA_Submit
{
    public enum CategoryType { GA_User, GA_Event, GA_Log, GA_Purchase }

    // GA_Archive reads only the keys.
    public static Dictionary<CategoryType, string> Categories = new Dictionary<CategoryType, string>
    {
        { CategoryType.GA_User, null },
        { CategoryType.GA_Event, null },
        { CategoryType.GA_Log, null },
        { CategoryType.GA_Purchase, null },
    };

    public struct Item
    {
        public CategoryType Type;
        public Hashtable Parameters;
        public float AddTime;
    }
}

public static class GA_ServerFieldTypes
{
    public enum FieldType { EventID, Currency, Amount, Level }

    public static Dictionary<FieldType, string> Fields = new Dictionary<FieldType, string>
    {
        { FieldType.EventID, "event_id" },
        { FieldType.Currency, "currency" },
        { FieldType.Amount, "amount" },
        { FieldType.Level, "area" },
    };
}

public static class GA_Queue
{
    public static readonly List<GA_Submit.Item> Items = new List<GA_Submit.Item>();

    // stack (merging repeated events before sending) does not matter here, as nothing is sent.
    public static void AddItem(Hashtable item, GA_Submit.CategoryType type, bool stack)
    {
        Items.Add(new GA_Submit.Item { Type = type, Parameters = item, AddTime = Time.time });
    }
}

public static class GA_AdSupport
{
    public enum GAEventType { Custom }

    public enum GAEventCat { Business }

    // No ad service: does nothing.
    public static void ShowAdStatic(GAEventType eventType, GAEventCat eventCat, string eventName)
    {
    }
}

public static class GA_MiniJSON
{
    // ArrayList, Hashtable, double, string, bool or null; null for invalid JSON. Parsed by the
    // MiniJSON stand-in and turned into these shapes.
    public static object JsonDecode(string json)
    {
        return Convert(MiniJSON.Json.Deserialize(json));
    }

    static object Convert(object value)
    {
        var dict = value as Dictionary<string, object>;
        if (dict != null)
        {
            var table = new Hashtable();
            foreach (KeyValuePair<string, object> pair in dict)
                table[pair.Key] = Convert(pair.Value);
            return table;
        }
        var list = value as List<object>;
        if (list != null)
            return new ArrayList(list.ConvertAll(Convert));
        return value is long ? (double)(long)value : value;
    }
}
