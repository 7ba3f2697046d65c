/*
 * Shows a drama picture loaded by name from the drama-picture icon path and plays its entry
 * animation. It then checks the animator every frame until layer 0 reaches "drama_img_stay". At
 * that point onAnimEnd fires once and the checks stop. Awake creates the state machine that Setup
 * later switches to WaitAnim.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Drama
{
	public class DramaImage : MonoBehaviour
	{
		[SerializeField] private Animator anim = null;
        [SerializeField] private RawImage rimg;

        //表示アニメーション終了時の通知
		public System.Action onAnimEnd = null;

		//--------------------------------

		private enum State {
			None,
			WaitAnim,
		}
		private Mode mode_;

		//--------------------------------

		public static DramaImage Create(string img_path, Transform trs)
		{
			DramaImage start = Peltevex.Sys.UI.Manager.Create<DramaImage>("Prefabs/Drama/drama_img", trs, "drama");
			start.Setup(img_path);
			return start;
		}

		private void Setup(string img_path)
		{
            string path = Static.GetImageFilePath(Static.Icon.DramaPict, img_path);
            ImageLoader.Request(rimg, path);

            anim.SetTrigger ("entry");
			mode_.set (State.WaitAnim);		}

		private void WaitAnim_Proc()
		{
			// This check repeats every frame while the state is WaitAnim.
			if (anim.GetCurrentAnimatorStateInfo (0).IsName ("drama_img_stay")) {
				if (onAnimEnd != null)
					onAnimEnd ();

				// Returning to None stops further notifications.
				mode_.set (State.None);
			}
		}

		private void Awake()
		{
			mode_ = Mode.create<State>(this);
			mode_.set(State.None);
		}

		private void Update()
		{
			mode_.proc();
		}
	}
}
