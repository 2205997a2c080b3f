using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Base of the JSON models. The parsed object is handed to DeserializeFromDict, where the TryGet
/// readers take its keys with a default; Serialize writes SerializeToDict back as JSON. Numbers may
/// arrive as whole numbers, decimals or strings.
/// </summary>
public class JsonObject
{
    private Dictionary<string, object> jsonDict;

    protected JsonObject() { }

    /// <summary>
    /// Text that is not a JSON object gives a null dictionary; the TryGet readers then return
    /// their defaults.
    /// </summary>
    public JsonObject(string jsonString) : this(MiniJSON.Json.Deserialize(jsonString) as Dictionary<string, object>) { }

    public JsonObject(Dictionary<string, object> jsonObject)
    {
        jsonDict = jsonObject;
        DeserializeFromDict(jsonObject);
    }

    public virtual void DeserializeFromDict(Dictionary<string, object> dict) { }

    public virtual Dictionary<string, object> SerializeToDict()
    {
        return new Dictionary<string, object>();
    }

    public string Serialize()
    {
        return MiniJSON.Json.Serialize(SerializeToDict());
    }

    public bool TryGetInt(string key, out int value, int defaultValue = 0)
    {
        return TryGet(key, out value, defaultValue);
    }

    public bool TryGetString(string key, out string value, string defaultValue = "")
    {
        return TryGet(key, out value, defaultValue);
    }

    public bool TryGetBool(string key, out bool value, bool defaultValue = false)
    {
        return TryGet(key, out value, defaultValue);
    }

    /// <summary>
    /// A missing key gives an empty array; entries that are not numbers read as 0.
    /// </summary>
    public bool TryGetIntArray(string key, out int[] value)
    {
        object obj;
        List<object> list = jsonDict != null && jsonDict.TryGetValue(key, out obj) ? obj as List<object> : null;
        value = list == null ? new int[0] : list.Select(item => { int i; ReadAs(item, out i, 0); return i; }).ToArray();
        return list != null;
    }

    /// <summary>
    /// Reads one top-level value of a JSON object text as a string; empty when absent.
    /// </summary>
    public static string GetValueByKey(string jsonString, string key)
    {
        return GetValueByKey<string>(jsonString, key) ?? string.Empty;
    }

    public static T GetValueByKey<T>(string jsonString, string key)
    {
        Dictionary<string, object> dict = MiniJSON.Json.Deserialize(jsonString) as Dictionary<string, object>;
        object obj;
        T value;
        ReadAs(dict != null && dict.TryGetValue(key, out obj) ? obj : null, out value, default(T));
        return value;
    }

    private bool TryGet<T>(string key, out T value, T defaultValue)
    {
        object obj;
        return ReadAs(jsonDict != null && jsonDict.TryGetValue(key, out obj) ? obj : null, out value, defaultValue);
    }

    /// <summary>
    /// Strings holding a number or true/false are read as that value; anything that does not
    /// convert gives the default.
    /// </summary>
    private static bool ReadAs<T>(object obj, out T value, T defaultValue)
    {
        value = defaultValue;
        if (obj == null)
        {
            return false;
        }
        if (typeof(T) == typeof(string))
        {
            value = (T)(object)Convert.ToString(obj, CultureInfo.InvariantCulture);
            return true;
        }
        string text = obj as string;
        if (text != null)
        {
            double number;
            bool flag;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) obj = number;
            else if (bool.TryParse(text, out flag)) obj = flag;
            else return false;
        }
        try
        {
            value = (T)Convert.ChangeType(obj, typeof(T), CultureInfo.InvariantCulture);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
