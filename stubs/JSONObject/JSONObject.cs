// Stand-in for the JSONObject library: a small JSON tree; System.Text.Json does the parsing and writing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public double n;
	public bool b;

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		type = t;
	}

	public JSONObject(string json)
	{
		using (JsonDocument doc = JsonDocument.Parse(json))
			Read(doc.RootElement);
	}

	public JSONObject this[string name]
	{
		get
		{
			int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
			return i < 0 ? null : list[i];
		}
	}

	public void Add(JSONObject obj)
	{
		// Only a NULL node becomes an array here; the library's Add also turns a node of any other
		// type into an array, and skips a null argument.
		if (type == Type.NULL) type = Type.ARRAY;
		list.Add(obj);
	}

	public void AddField(string name, string val)
	{
		AddField(name, val == null ? new JSONObject() : new JSONObject(Type.STRING) { str = val });
	}

	public void AddField(string name, int val)
	{
		AddField(name, new JSONObject(Type.NUMBER) { n = val });
	}

	public void AddField(string name, bool val)
	{
		AddField(name, new JSONObject(Type.BOOL) { b = val });
	}

	public void AddField(string name, JSONObject obj)
	{
		if (type == Type.NULL) type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj);
	}

	public void GetField(ref string field, string name, Action<string> fail)
	{
		JSONObject f = this[name];
		if (f != null && f.type == Type.STRING) field = f.str; else if (fail != null) fail(name);
	}

	public void GetField(ref int field, string name, Action<string> fail)
	{
		JSONObject f = this[name];
		if (f != null && f.type == Type.NUMBER) field = (int)f.n; else if (fail != null) fail(name);
	}

	public void GetField(ref bool field, string name, Action<string> fail)
	{
		JSONObject f = this[name];
		if (f != null && f.type == Type.BOOL) field = f.b; else if (fail != null) fail(name);
	}

	public override string ToString()
	{
		MemoryStream s = new MemoryStream();
		using (Utf8JsonWriter w = new Utf8JsonWriter(s))
			Write(w);
		return Encoding.UTF8.GetString(s.ToArray());
	}

	private void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject())
				{
					JSONObject v = new JSONObject();
					v.Read(p.Value);
					AddField(p.Name, v);
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement item in e.EnumerateArray())
				{
					JSONObject v = new JSONObject();
					v.Read(item);
					Add(v);
				}
				break;
			case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
			case JsonValueKind.Number: type = Type.NUMBER; n = e.GetDouble(); break;
			case JsonValueKind.True:
			case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
			default: type = Type.NULL; break;
		}
	}

	private void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int i = 0; i < keys.Count; i++)
				{
					w.WritePropertyName(keys[i]);
					list[i].Write(w);
				}
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (JSONObject item in list)
					item.Write(w);
				w.WriteEndArray();
				break;
			case Type.STRING: w.WriteStringValue(str); break;
			case Type.NUMBER: w.WriteNumberValue(n); break;
			case Type.BOOL: w.WriteBooleanValue(b); break;
			default: w.WriteNullValue(); break;
		}
	}
}
