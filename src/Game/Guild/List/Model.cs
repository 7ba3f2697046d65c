/*
 * Holds the shown guild array and the Join and Search list kinds.
 */
using Peltevex.Http.Guild;

namespace Peltevex.Game.Guild.List {
public class Model {
	public enum Type {
		Join,
		Search,
	}
	public SCGuildData[] guilds;

	public void Remove(int id) {
		var idx = System.Array.FindIndex(guilds, t => t.id == id);
		if (idx < 0) {
			return;
		}
		// Shifts the later entries left over the first match, then shrinks the array by one; an
		// unknown id changes nothing.
		for (var i = idx; i < guilds.Length-1; ++i) {
			guilds[i] = guilds[i+1];
		}
		System.Array.Resize(ref guilds, guilds.Length-1);
	}

	public void RemoveAll() {
		System.Array.Resize(ref guilds, 0);
	}
}
}
