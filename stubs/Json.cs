// Stand-in for the JSONObject library (the old JSONObject for Unity API: GetField(ref x, name),
// AddField, indexers, str/n/b, Type) and for Toolkit.JSON (JsonDecode to Hashtable/ArrayList).
// Both parse with Newtonsoft.Json and print real JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }
    public delegate void FieldNotFound(string name);

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public bool b;
    double number;

    public JSONObject() { }
    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT) { list = new List<JSONObject>(); keys = new List<string>(); }
    }
    public JSONObject(string json) : this(json, true) { }
    public JSONObject(string json, bool strict)
    {
        JSONObject j;
        try
        {
            JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(json ?? "")) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
            j = From(JToken.ReadFrom(reader));
        }
        catch (JsonException) { j = new JSONObject(); }
        type = j.type; list = j.list; keys = j.keys; str = j.str; n = j.n; b = j.b; number = j.number;
    }

    static JSONObject From(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Object:
                JSONObject o = new JSONObject(Type.OBJECT);
                foreach (JProperty p in ((JObject)t).Properties()) o.AddField(p.Name, From(p.Value));
                return o;
            case JTokenType.Array:
                JSONObject a = new JSONObject(Type.ARRAY);
                foreach (JToken e in (JArray)t) a.Add(From(e));
                return a;
            case JTokenType.Integer:
            case JTokenType.Float:
                return Number(t.Value<double>());
            case JTokenType.Boolean:
                return new JSONObject(Type.BOOL) { b = t.Value<bool>() };
            case JTokenType.String:
                return new JSONObject(Type.STRING) { str = t.Value<string>() };
            default:
                return new JSONObject(Type.NULL);
        }
    }

    static JSONObject Number(double d) { return new JSONObject(Type.NUMBER) { number = d, n = (float)d }; }

    public int Count { get { return list == null ? -1 : list.Count; } }

    public JSONObject this[int index] { get { return list != null && index < list.Count ? list[index] : null; } }
    public JSONObject this[string name]
    {
        get { return GetField(name); }
        set { SetField(name, value); }
    }

    public bool HasField(string name) { return keys != null && keys.Contains(name); }
    public JSONObject GetField(string name)
    {
        if (keys == null) return null;
        int i = keys.IndexOf(name);
        return i < 0 ? null : list[i];
    }

    public void GetField(ref string field, string name, FieldNotFound fail = null)
    {
        JSONObject j = GetField(name);
        if (j != null) field = j.type == Type.STRING ? j.str : j.type == Type.NULL ? null : j.ToString();
        else if (fail != null) fail(name);
    }
    public void GetField(ref int field, string name, FieldNotFound fail = null)
    {
        JSONObject j = GetField(name);
        // A string field is parsed here with int.Parse, which throws on text that is not a whole
        // number. The library instead casts the field's float n, which a string field leaves at 0.
        // A number field is cast here from its double rather than from n.
        if (j != null) field = j.type == Type.STRING ? int.Parse(j.str) : (int)j.number;
        else if (fail != null) fail(name);
    }
    public void GetField(ref bool field, string name, FieldNotFound fail = null)
    {
        JSONObject j = GetField(name);
        if (j != null) field = j.b;
        else if (fail != null) fail(name);
    }

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY) { type = Type.ARRAY; if (list == null) { list = new List<JSONObject>(); keys = new List<string>(); } }
        list.Add(obj ?? new JSONObject(Type.NULL));
    }

    /// <summary>A null object adds nothing, so the field stays absent.</summary>
    public void AddField(string name, JSONObject obj)
    {
        if (obj == null) return;
        if (type != Type.OBJECT) { type = Type.OBJECT; list = new List<JSONObject>(); keys = new List<string>(); }
        keys.Add(name);
        list.Add(obj ?? new JSONObject(Type.NULL));
    }
    public void AddField(string name, string val) { AddField(name, val == null ? new JSONObject(Type.NULL) : new JSONObject(Type.STRING) { str = val }); }
    public void AddField(string name, int val) { AddField(name, Number(val)); }
    public void AddField(string name, float val) { AddField(name, Number(val)); }
    public void AddField(string name, bool val) { AddField(name, new JSONObject(Type.BOOL) { b = val }); }

    public void SetField(string name, JSONObject obj)
    {
        int i = keys == null ? -1 : keys.IndexOf(name);
        if (i < 0) AddField(name, obj);
        else if (obj == null) { keys.RemoveAt(i); list.RemoveAt(i); }
        else list[i] = obj;
    }
    public void SetField(string name, int val) { SetField(name, Number(val)); }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        Print(sb);
        return sb.ToString();
    }

    void Print(StringBuilder sb)
    {
        switch (type)
        {
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    sb.Append(JsonConvert.ToString(keys[i])).Append(':');
                    list[i].Print(sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    list[i].Print(sb);
                }
                sb.Append(']');
                break;
            case Type.STRING: sb.Append(JsonConvert.ToString(str)); break;
            case Type.NUMBER: sb.Append(number.ToString("R", CultureInfo.InvariantCulture)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            default: sb.Append("null"); break;
        }
    }
}

namespace Toolkit
{
    /// <summary>Decodes JSON to Hashtable (objects), ArrayList (arrays), double, string, bool and null.</summary>
    public static class JSON
    {
        public static object JsonDecode(string json)
        {
            try { return Convert(JToken.Parse(json)); }
            catch (JsonException) { return null; }
        }

        static object Convert(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    Hashtable h = new Hashtable();
                    foreach (JProperty p in ((JObject)t).Properties()) h[p.Name] = Convert(p.Value);
                    return h;
                case JTokenType.Array:
                    ArrayList a = new ArrayList();
                    foreach (JToken e in (JArray)t) a.Add(Convert(e));
                    return a;
                case JTokenType.Integer:
                case JTokenType.Float: return t.Value<double>();
                case JTokenType.Boolean: return t.Value<bool>();
                case JTokenType.String: return t.Value<string>();
                default: return null;
            }
        }
    }
}
