/*
 * Plays sound-effect cues from one cue sheet, "se_sys_cmn" unless changed in the inspector.
 */
using UnityEngine;
using Peltevex.Sys.Sound.SE;

namespace Peltevex.Common.Animation
{
    public class EventSE : MonoBehaviour
    {
        [SerializeField]
        string cueSheet = "se_sys_cmn";


        protected void Play(string cue)
        {
            Peltevex.Sys.Sound.SE.Player.Play(cueSheet, cue);
        }
    }
}
