// Every key a line of src/ asks LO.UILabelString for has a text in each of the four languages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LabelTests
{
	/// <summary>
	/// CallerFilePath is this file's path at compile time, so src/ is found from the source tree
	/// whatever the working directory.
	/// </summary>
	static string SrcDir([CallerFilePath] string _file = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_file), "..", "..", "src"));

	[Fact]
	public void EveryLabelKeyHasTextInEachLanguage()
	{
		// This is set before Reset so the store opens in a temp folder.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-data"));
		EngineHost.Reset();
		var keys = new SortedSet<string>();
		// Only the top folder of src/ is read, and only literal string keys are found.
		foreach (string file in Directory.GetFiles(SrcDir(), "*.cs"))
			foreach (Match m in Regex.Matches(File.ReadAllText(file), @"UILabelString\s*\(\s*""([^""]+)"""))
				keys.Add(m.Groups[1].Value);
		Assert.NotEmpty(keys);
		foreach (string lang in new[] { "kr", "en", "jp", "ch" })
		{
			csPlayerSecure.GetInstance().SetString("CURRENT_PLAYER_LANGUAGE", lang);
			// CustomInit reloads the labels for the language just set.
			LO.GetInstance().CustomInit();
			foreach (string key in keys)
				Assert.False(string.IsNullOrEmpty(LO.UILabelString(key)), lang + " " + key);
		}
	}
}
