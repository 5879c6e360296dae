// Replacement for Easy Save 3: typed values by key in one JSON file, <persistentDataPath>/SaveFile.es3, as {"key": {"__type": "<type>", "value": <json>}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES3
{
    private const string _fileName = "SaveFile.es3";
    private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
    private static JsonObject _entries;
    private static string _loadedPath;
    private static DateTime _loadedStamp;

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, _fileName); }
    }

    // Reads the file on first use, and again whenever the path or the file's write time changed since.
    private static JsonObject Entries()
    {
        string path = FilePath;
        DateTime stamp = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
        if (_entries == null || path != _loadedPath || stamp != _loadedStamp)
        {
            _entries = stamp != DateTime.MinValue ? JsonNode.Parse(File.ReadAllText(path)) as JsonObject : null;
            _entries ??= new JsonObject();
            _loadedPath = path;
            _loadedStamp = stamp;
        }
        return _entries;
    }

    public static bool KeyExists(string key)
    {
        return Entries().ContainsKey(key);
    }

    public static void Save<T>(string key, T value)
    {
        JsonObject entries = Entries();
        entries[key] = new JsonObject
        {
            ["__type"] = typeof(T).FullName,
            ["value"] = JsonSerializer.SerializeToNode(value, _options)
        };
        string path = FilePath;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, entries.ToJsonString(_options));
        _loadedStamp = File.GetLastWriteTimeUtc(path);
    }

    public static T Load<T>(string key)
    {
        if (!Entries().TryGetPropertyValue(key, out JsonNode entry) || entry == null)
        {
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + _fileName + "\".");
        }
        JsonNode value = entry["value"];
        return value == null ? default : value.Deserialize<T>(_options);
    }
}
