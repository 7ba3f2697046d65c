// Stand-in for CRIWARE ADX2's cue-sheet side (CriWare, CriAtom, CriAtomCueSheet, CriAtomExAcb, CriAtomEx,
// CriAtomExCategory). Nothing is decoded: AddCueSheet registers the sheet under its name at once (no
// file is read, so its ACB lists no cues), and category volumes are only stored and read back.
using System.Collections.Generic;

public static class CriWare
{
	public static string streamingAssetsPath { get { return UnityEngine.Application.streamingAssetsPath; } }
}

public static class CriAtom
{
	static readonly Dictionary<string, CriAtomCueSheet> cueSheets = new Dictionary<string, CriAtomCueSheet>();

	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
	{
		var cueSheet = new CriAtomCueSheet(name ?? string.Empty, acbFile, awbFile);
		cueSheets[cueSheet.name] = cueSheet;
		return cueSheet;
	}

	public static CriAtomCueSheet GetCueSheet(string name)
	{
		CriAtomCueSheet cueSheet;
		return name != null && cueSheets.TryGetValue(name, out cueSheet) ? cueSheet : null;
	}

	public static void RemoveCueSheet(string name)
	{
		if (name != null)
			cueSheets.Remove(name);
	}
}

public class CriAtomCueSheet
{
	public string name;
	public string acbFile;
	public string awbFile;
	public CriAtomExAcb acb;

	public CriAtomCueSheet(string name, string acbFile, string awbFile)
	{
		this.name = name;
		this.acbFile = acbFile;
		this.awbFile = awbFile;
		acb = new CriAtomExAcb();
	}
}

public class CriAtomExAcb
{
	readonly List<CriAtomEx.CueInfo> cues = new List<CriAtomEx.CueInfo>();

	public CriAtomEx.CueInfo[] GetCueInfoList() { return cues.ToArray(); }
}

public static class CriAtomEx
{
	public enum Format { ADX = 1, HCA = 3, HCA_MX = 4, WAVE = 5 }

	public struct CueInfo
	{
		public string name;
	}
}

public static class CriAtomExCategory
{
	static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

	public static void SetVolume(string name, float volume) { volumes[name] = volume; }

	/// <summary>A category never set reads as full volume (1).</summary>
	public static float GetVolume(string name)
	{
		float volume;
		return volumes.TryGetValue(name, out volume) ? volume : 1f;
	}
}
