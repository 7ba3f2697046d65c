// Stand-in for CRIWARE ADX2's players (CriAtomSource, CriAtomExPlayer, CriAtomExPlayerOutputAnalyzer).
// Nothing is heard. Rule for the reported state: Start/Play makes a player Playing; every cue and file
// counts as zero seconds long, so from the next frame on (Time.frameCount past the starting frame) it
// reports PlayEnd, unless it plays looped (CriAtomSource.loop), which stays Playing until Stop. A source
// asked to play from a cue sheet that was never added reports Error. Analyzers measure silence (0).
using System.Collections.Generic;
using UnityEngine;

public class CriAtomExPlayer : System.IDisposable
{
	public enum Status { Stop, Prep, Playing, PlayEnd, Error }

	Status status = Status.Stop;
	int startFrame;
	bool disposed;
	readonly Dictionary<string, string> selectorLabels = new Dictionary<string, string>();

	public bool Loop { get; set; }
	public string CueSheet { get; private set; }
	public string CueName { get; private set; }
	public int CueId { get; private set; }
	public string FilePath { get; private set; }
	public CriFsBinder FileBinder { get; private set; }
	public CriAtomEx.Format Format { get; private set; }
	public int NumChannels { get; private set; }
	public int SamplingRate { get; private set; }
	public string Category { get; private set; }

	public CriAtomExPlayer() { }
	/// <summary>
	/// Both arguments are ignored in this stub. The library's constructor uses them to size the
	/// player's file-path storage.
	/// </summary>
	public CriAtomExPlayer(int maxPath, int maxPathStrings) { }

	public void SetFormat(CriAtomEx.Format format) { Format = format; }
	public void SetNumChannels(int numChannels) { NumChannels = numChannels; }
	public void SetSamplingRate(int samplingRate) { SamplingRate = samplingRate; }
	public void SetCategory(string name) { Category = name; }
	/// <summary>
	/// Labels are only stored and never read back. In the library, a selector label chooses which
	/// of a cue's variations plays.
	/// </summary>
	public void SetSelectorLabel(string selector, string label) { selectorLabels[selector] = label; }
	public void SetFile(CriFsBinder binder, string path) { FileBinder = binder; FilePath = path; CueName = null; }
	public void SetCue(string cueSheet, string cueName) { CueSheet = cueSheet; CueName = cueName; CueId = -1; FilePath = null; }
	public void SetCue(string cueSheet, int cueId) { CueSheet = cueSheet; CueId = cueId; CueName = null; FilePath = null; }

	public void Start()
	{
		if (disposed)
			return;
		status = Status.Playing;
		startFrame = Time.frameCount;
	}

	internal void Fail() { status = Status.Error; }

	public void Stop() { if (!disposed) status = Status.Stop; }

	public Status GetStatus()
	{
		if (status == Status.Playing && !Loop && Time.frameCount > startFrame)
			status = Status.PlayEnd;
		return status;
	}

	public void Dispose()
	{
		status = Status.Stop;
		disposed = true;
	}
}

public class CriAtomSource : MonoBehaviour
{
	public enum Status { Stop, Prep, Playing, PlayEnd, Error }

	CriAtomExPlayer player_;
	readonly Dictionary<string, float> aisacValues = new Dictionary<string, float>();

	public string cueName = string.Empty;
	public string cueSheet = string.Empty;
	public float volume = 1f;
	public bool loop;
	public bool playOnStart;

	public CriAtomExPlayer player
	{
		get
		{
			if (player_ == null)
				player_ = new CriAtomExPlayer();
			return player_;
		}
	}

	public Status status { get { return (Status)(int)player.GetStatus(); } }

	public void Play() { Play(cueName); }

	public void Play(string cueName)
	{
		this.cueName = cueName;
		player.SetCue(cueSheet, cueName);
		Begin();
	}

	public void Play(int cueId)
	{
		player.SetCue(cueSheet, cueId);
		Begin();
	}

	void Begin()
	{
		player.Loop = loop;
		if (!string.IsNullOrEmpty(cueSheet) && CriAtom.GetCueSheet(cueSheet) == null)
			player.Fail();
		else
			player.Start();
	}

	public void Stop() { player.Stop(); }

	public void SetAisac(string controlName, float value) { aisacValues[controlName] = value; }

	public void AttachToAnalyzer(CriAtomExPlayerOutputAnalyzer analyzer) { analyzer.AttachExPlayer(player); }

	void Start()
	{
		if (playOnStart)
			Play();
	}

	void OnDestroy()
	{
		if (player_ != null)
			player_.Dispose();
	}
}

public class CriAtomExPlayerOutputAnalyzer : System.IDisposable
{
	public enum Type { LevelMeter, SpectrumAnalyzer, PcmCapture }

	public struct Config
	{
		public int num_spectrum_analyzer_bands;

		public Config(int num_spectrum_analyzer_bands = 8)
		{
			this.num_spectrum_analyzer_bands = num_spectrum_analyzer_bands;
		}
	}

	readonly int bands;
	CriAtomExPlayer player;

	public CriAtomExPlayerOutputAnalyzer(Type[] types, Config[] configs = null)
	{
		bands = configs != null && configs.Length > 0 ? configs[0].num_spectrum_analyzer_bands : 8;
	}

	public bool AttachExPlayer(CriAtomExPlayer player)
	{
		this.player = player;
		return player != null;
	}

	public float GetRms(int channel) { return 0f; }

	public void GetSpectrumLevels(ref float[] levels)
	{
		if (levels == null || levels.Length != bands)
			levels = new float[bands];
		else
			System.Array.Clear(levels, 0, levels.Length);
	}

	public void Dispose() { player = null; }
}
