// Stand-in for the Easy Save 2 plug-in: values saved under "file?tag=name" paths, stored for real in
// the file under Application.persistentDataPath, one JSON object of tags a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ES2
{
	public static void Save<T>(T data, string path)
	{
		Dictionary<string, string> tags = Read(path, out string file, out string tag);
		tags[tag] = Convert.ToString(data, CultureInfo.InvariantCulture);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(file, JsonSerializer.Serialize(tags));
	}

	public static T Load<T>(string path)
	{
		Dictionary<string, string> tags = Read(path, out _, out string tag);
		if (!tags.TryGetValue(tag, out string value))
		{
			throw new InvalidOperationException("ES2: nothing saved at " + path);
		}
		// This stub turns the saved text back only through Convert.ChangeType, so Vector3 and
		// other Unity types that Easy Save 2 supports cannot be loaded.
		return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
	}

	public static bool Exists(string path)
	{
		return Read(path, out _, out string tag).ContainsKey(tag);
	}

	private static Dictionary<string, string> Read(string path, out string file, out string tag)
	{
		string[] parts = path.Split(new[] { "?tag=" }, 2, StringSplitOptions.None);
		file = Path.Combine(Application.persistentDataPath, parts[0]);
		tag = parts.Length > 1 ? parts[1] : "";
		return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
	}
}
