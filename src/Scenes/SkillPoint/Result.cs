/*
 * Collects the updated devils returned on leaving; a devil whose uniq is already present replaces
 * the old entry and moves to the end, and null is ignored.
 */
using System.Collections.Generic;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.SkillPoint {
	public class Result {
		/** 更新された魔王リスト */
		public List<SCDevil> devils = new List<SCDevil>();

		public void AddDevil(SCDevil devil) {
			if(devil == null) {
				return;
			}
			int _index = devils.FindIndex(t => t.uniq == devil.uniq);
			if(_index >= 0) {
				devils.RemoveAt(_index);
			}
			devils.Add(devil);
		}
	}
}
