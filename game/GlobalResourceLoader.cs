using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

/// <summary>
/// Reads the data that the start loads into GlobalResources: the data archive (one tab-separated text a table,
/// named after the table's FileName), the multilingual archive (StringTable.txt) and the system motions.
/// </summary>
public static class GlobalResourceLoader
{
	/// <summary>The path that failed in the last LoadSysmotions, or null.</summary>
	public static string pathDownloadFailure;

	/// <summary>Reads every table of GlobalResources that has its file in the archive; progress goes from 0 to 1.</summary>
	public static IEnumerator LoadSystemData(object owner, ZipFile zip, Action<float> progress)
	{
		var resources = GlobalResources.GLOBAL_RESOURCES;
		var tables = new List<DatTableBase>();
		foreach (var field in typeof(GlobalResources).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var table = field.GetValue(resources) as DatTableBase;
			if (table != null) tables.Add(table);
		}
		for (int i = 0; i < tables.Count; i++)
		{
			var text = ReadText(zip, tables[i].FileName + ".txt");
			if (text != null)
			{
				tables[i].Load(text);
			}
			if (progress != null) progress((i + 1) / (float)tables.Count);
			if (i % 16 == 15) yield return null;
		}
	}

	/// <summary>Reads the texts of the multilingual archive into StringTable.</summary>
	public static IEnumerator LoadMultilingualData(object owner, ZipFile zip, MonoBehaviour runner, Action<float> progress)
	{
		var text = ReadText(zip, "StringTable.txt");
		if (text != null)
		{
			StringTable.Load(text);
		}
		if (progress != null) progress(1f);
		yield return null;
	}

	/// <summary>Loads the named system motions into GlobalResources.motionAnimClip.</summary>
	public static IEnumerator LoadSysmotions(string[] names, Action<float> progress, bool isSystem)
	{
		pathDownloadFailure = null;
		var clips = GlobalResources.GLOBAL_RESOURCES.motionAnimClip;
		for (int i = 0; i < names.Length; i++)
		{
			string path = "Motion/" + names[i];
			var clip = Resources.Load<AnimationClip>(path);
			if (clip == null)
			{
				pathDownloadFailure = path;
				yield break;
			}
			clips[names[i]] = clip;
			if (progress != null) progress((i + 1) / (float)names.Length);
			yield return null;
		}
	}

	static string ReadText(ZipFile zip, string name)
	{
		var entry = zip.GetEntry(name);
		if (entry == null) return null;
		using (var stream = zip.GetInputStream(entry))
		using (var reader = new StreamReader(stream, Encoding.UTF8))
		{
			return reader.ReadToEnd();
		}
	}
}
