/*
 * Keeps a list of devils with one entry per uniq. AddDevil ignores null; adding a devil whose uniq
 * is already present removes the old entry and appends the new one, so the latest version is
 * always last.
 */
using System.Collections.Generic;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Item;
using Peltevex.Http.Prize;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Awaken
{

    public class Result
    {
        public List<SCDevil> devils = new List<SCDevil>();

        public void AddDevil(SCDevil devil)
        {
            if (devil == null)
            {
                return;
            }

            var index = devils.FindIndex(t => t.uniq == devil.uniq);

            if (index >= 0)
            {
                devils.RemoveAt(index);
            }

            devils.Add(devil);
        }
    }
}
