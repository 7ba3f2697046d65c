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
        /// Plays once, when the object wakes; None plays nothing.
        /// </summary>
        private void Awake()
        {
            if (this.cue != SE.Cue.None)
            {
                SE.Play(this.cue);
            }
        }
    }
}
