/*
 * Holds the button, animator and text of one talk choice, together with that choice's sacrifice
 * damage list.
 */
using UnityEngine;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Http.Battle;


namespace Peltevex.Scenes.Battle.Talk.UI
{
	public class BattleTalkButton : MonoBehaviour
	{
        public UnityEngine.UI.Button button;
        public UnityEngine.Animator animator;
        public UnityEngine.UI.Text text;

        public SCTalkSacrifice[] Damage
        {
			get;
			set;
		}
	}
}
