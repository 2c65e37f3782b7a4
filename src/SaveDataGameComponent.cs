using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SaveDataGameComponent {

	// The saved values, one "key<tab>value" line each in the save file.
	static Dictionary<string, string> values = new Dictionary<string, string> ();

	static string FilePath () {
		return Path.Combine (Application.persistentDataPath, "savedata.txt");
	}

	public static void Load () {

		values.Clear ();
		if (!File.Exists (FilePath ()))
			return;

		foreach (string line in File.ReadAllLines (FilePath ())) {
			string[] pair = line.Split ('\t');
			values [pair [0]] = pair [1];
		}
	}

	public static string GetValue (string key, string defaultValue) {
		string value;
		return values.TryGetValue (key, out value) ? value : defaultValue;
	}

	// Writes the file at once, so the value survives a restart.
	public static void SetValue (string key, string value) {

		values [key] = value;

		List<string> lines = new List<string> ();
		foreach (KeyValuePair<string, string> pair in values) {
			lines.Add (pair.Key + "\t" + pair.Value);
		}
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllLines (FilePath (), lines);
	}
}
