/*
 * Reads typed values out of a LitJson object by key. Every keyed read goes through Child, which
 * turns a null data, a non-object or a missing key into null, so callers get null or 0 instead of
 * an exception.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Typed reads of LitJson values: a missing key gives null or 0.
/// </summary>
public static class JsonDataExtensions
{
    private static JsonData Child(JsonData data, string key)
    {
        if (data == null || !data.IsObject || !data.ContainsKey(key))
        {
            return null;
        }
        return data[key];
    }

    public static string GetStringValue(this JsonData data)
    {
        if (data == null)
        {
            return null;
        }
        // A non-string value comes back as its JSON text, e.g. the number 5 gives "5".
        return data.IsString ? (string)data : data.ToJson();
    }

    public static string GetStringValue(this JsonData data, string key)
    {
        return GetStringValue(Child(data, key));
    }

    public static int GetIntValue(this JsonData data, string key)
    {
        JsonData value = Child(data, key);
        if (value == null)
        {
            return 0;
        }
        // Numbers are truncated toward zero, so 3.9 gives 3; a string is parsed, so "12" gives 12
        // and "abc" gives 0; any other kind gives 0.
        if (value.IsInt)
        {
            return (int)value;
        }
        if (value.IsLong)
        {
            return (int)(long)value;
        }
        if (value.IsDouble)
        {
            return (int)(double)value;
        }
        int result;
        return value.IsString && int.TryParse((string)value, out result) ? result : 0;
    }

    public static Dictionary<string, JsonData> GetJson(this JsonData data, string key)
    {
        JsonData value = Child(data, key);
        // A child that is present but not an object, such as an array, also gives null.
        if (value == null || !value.IsObject)
        {
            return null;
        }
        Dictionary<string, JsonData> result = new Dictionary<string, JsonData>();
        foreach (string k in value.Keys)
        {
            result[k] = value[k];
        }
        return result;
    }
}
