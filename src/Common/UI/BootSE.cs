using UnityEngine;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// 起動時再生SE
    /// </summary>
    public class BootSE : MonoBehaviour
    {
        [SerializeField]
        private SE.Cue cue = SE.Cue.SelectNormal;
        
        /// <summary>
        /// Plays once, when the object wakes; Silent plays nothing.
        /// </summary>
        private void Awake()
        {
            if (this.cue != SE.Cue.Silent)
            {
                Peltevex.SE.Play(this.cue);
            }
        }
    }
}
