// Stand-in for CRIWARE File Majik (CriFsBinder, CriFsUtility). BindCpk reads no archive: it fails
// (returns bind id 0) when the CPK file is missing, else hands out a new id whose bind is Complete at once.
using System.Collections.Generic;
using System.IO;

public class CriFsBinder : System.IDisposable
{
	public enum Status { None, Analyze, Complete, Unbind, Removed, Invalid, Error }

	static readonly Dictionary<uint, Status> binds = new Dictionary<uint, Status>();
	static uint lastBindId;
	readonly List<uint> ownIds = new List<uint>();

	public uint BindCpk(CriFsBinder srcBinder, string path)
	{
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
			return 0;
		uint bindId = ++lastBindId;
		binds[bindId] = Status.Complete;
		ownIds.Add(bindId);
		return bindId;
	}

	public static void Unbind(uint bindId) { binds.Remove(bindId); }

	/// <summary>An id that was never handed out, or was unbound, reads as Removed.</summary>
	public static Status GetStatus(uint bindId)
	{
		Status status;
		return binds.TryGetValue(bindId, out status) ? status : Status.Removed;
	}

	public void Dispose()
	{
		foreach (var bindId in ownIds)
			binds.Remove(bindId);
		ownIds.Clear();
	}
}

public static class CriFsUtility
{
	public static string PathSeparator { get; private set; } = "/";

	public static void SetPathSeparator(string filter) { PathSeparator = filter; }
}
