/*
 * Spawns a question button prefab on the UI layer with the given text and plays its entry
 * animation. A click runs the caller's onClick first and then triggers the button's out animation.
 */
namespace Peltevex.Scenes.Battle.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	public class QuestionButtonView : MonoBehaviour
	{
		public System.Action onClick;

		[SerializeField]
		private TALVORA.uGUI.TextWithRawImage text;
		[SerializeField]
		private Button btn;
		[SerializeField]
		private Animator anim;

		public static QuestionButtonView Create(string txt, Transform root)
		{
			var obj = Peltevex.Sys.UI.Manager.Create<QuestionButtonView>("Prefabs/Dungeon/dungeon_question_button",
				root, null, null, TALVORA.uGUI.Layer.UI);

			obj.Setup(txt);

			return obj;
		}

		private void Setup(string txt)
		{
			TALVORA.uGUI.TextManager.SetTextRaw(this.text, txt);
			this.btn.onClick.AddListener(OnClick);
			this.anim.SetTrigger("entry");
		}

		private void OnClick()
		{
			// The callback runs before the out trigger, so whatever it starts happens while the
			// button is still shown.
			this.onClick();
			this.anim.SetTrigger("out");
		}

		private void Awake()
		{

		}

		void Start()
		{

		}

		void Update()
		{

		}

		void OnDestroy()
		{

		}
	}
}
