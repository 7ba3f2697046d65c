using UnityEngine;

namespace Peltevex.Scenes.Guild.Menu
{
    /// <summary></summary>
    public class Result 
    {
        /// <summary></summary>
        public bool isLeave = false;  // 脱退フラグ

        /// <summary></summary>
        public Http.Tutorial.SCInGameTutorial igt;

        /// <summary></summary>
        public string prg;
    }
}
