// Stand-in for Unity's Google Play OBB Downloader plug-in GooglePlayDownloader (expansion file service, not
// rebuilt): finds the main expansion file in the folder the host names, and records a download request.
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
	// The expansion files folder on the device's storage; null when no storage is available.
	internal static string ExpansionFolder;

	// How many times a download was asked for.
	internal static int FetchRequests;

	public static string GetExpansionFilePath()
	{
		return ExpansionFolder;
	}

	// The main expansion file (main.*.obb) in that folder, or null.
	public static string GetMainOBBPath(string expansionPath)
	{
		if (string.IsNullOrEmpty(expansionPath) || !Directory.Exists(expansionPath))
		{
			return null;
		}
		return Directory.GetFiles(expansionPath, "main.*.obb")
			.Where(p => Path.GetFileName(p).EndsWith(".obb", System.StringComparison.Ordinal))
			.OrderBy(p => p, System.StringComparer.Ordinal).FirstOrDefault();
	}

	public static void FetchOBB()
	{
		FetchRequests++;
		Engine.Record("Google Play: expansion file download started");
	}

	internal static void Reset()
	{
		ExpansionFolder = null;
		FetchRequests = 0;
	}
}
