/*
 * Plays the banner shown at the start of each turn. Create builds the view and leaves it inactive.
 * Setup picks the text key and colour set for the player, helper or enemy side, chooses the normal
 * or first-turn animation, and starts a countdown. When the countdown ends the view is deactivated
 * and IsPlayTurnTelop goes back to false. The first-turn version also shows the grade base and a
 * side-specific description, and it runs for the longer time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Sys;
using Peltevex.Sys.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Battle.UI
{
	/// <summary>
	/// ターンテロップのview
	/// </summary>
	public class TurnTelopView : MonoBehaviour
	{
		/// <summary>
		/// Animator trigger for the normal banner; the first-turn banner uses
		/// AnimTriggerFirstStart.
		/// </summary>
		public const string AnimTriggerStart = "start";
		public const string AnimTriggerFirstStart = "first_start";

		/// <summary>
		/// 味方の制御用
		/// </summary>
		[SerializeField]
		private TelopColor player_;
		/// <summary>
		/// 敵の制御用
		/// </summary>
		[SerializeField]
		private TelopColor enemy_;
		/// <summary>
		/// 助っ人の制御用
		/// </summary>
		[SerializeField]
		private TelopColor helper_;
		/// <summary>
		/// 最初の演出が入った時に出すオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject objGradeBase_;
		/// <summary>
		/// ターンテロップ時に出る文字
		/// </summary>
		[SerializeField]
		private Text txtText_;
		/// <summary>
		/// 最初の演出で使われる説明
		/// </summary>
		[SerializeField]
		private Text txtDesc_;
		/// <summary>
		/// ターンテロップのベース部分
		/// </summary>
		[SerializeField]
		private Image imgBase_;
		/// <summary>
		/// ターンテロップの文字用アウトライン
		/// </summary>
		[SerializeField]
		private Outline outlineText_;

		/// <summary>
		/// ターンテロップの再生に使用するアニメーター
		/// </summary>
		[SerializeField]
		private Animator animator_;

		/// <summary>
		/// True from Setup until the countdown coroutine hides the view.
		/// </summary>
		private bool isPlayTurnTelop_ = false;

		/// <summary>
		/// Display time in seconds for the normal banner; timeLong_ is used for the first-turn
		/// banner.
		/// </summary>
		[SerializeField]
		private float time_ = 2.0f;
		[SerializeField]
		private float timeLong_ = 2.2f;


		/// <summary> 味方の制御用 </summary>
		public TelopColor Player
		{
			get { return player_; }
		}

		/// <summary>
		/// 敵の制御用
		/// </summary>
		public TelopColor Enemy
		{
			get { return enemy_; }
		}

		/// <summary>
		/// 助っ人の制御用
		/// </summary>
		public TelopColor Helper
		{
			get { return helper_; }
		}

		/// <summary>
		/// 最初の演出が入った時に出すオブジェクト
		/// </summary>
		public GameObject ObjGradeBase
		{
			get { return objGradeBase_; }
		}

		/// <summary>
		/// ターンテロップ時に出る文字
		/// </summary>
		public Text TxtText
		{
			get { return txtText_; }
		}

		/// <summary>
		/// 最初の演出で使われる説明文章
		/// </summary>
		public Text TxtDesc
		{
			get { return txtDesc_; }
		}

		/// <summary>
		/// ターンテロップのベース部分
		/// </summary>
		public Image ImgBase
		{
			get { return imgBase_; }
		}

		/// <summary>
		/// ターンテロップの文字用アウトライン
		/// </summary>
		public Outline OutlineText
		{
			get { return outlineText_; }
		}

		/// <summary>
		/// ターンテロップを再生中か
		/// </summary>
		public bool IsPlayTurnTelop
		{
			get { return this.isPlayTurnTelop_; }
		}

		/// <summary>
		/// インスタンスを生成するためだけに使う
		/// </summary>
		/// <param name="root">親になるトランスフォーム</param>
		/// <returns></returns>
		public static TurnTelopView Create(Transform root)
		{
			var path = ResourcePath.createUI("battle_turn_telop");
			var view = Sys.UI.Manager.Create<TurnTelopView>(path, root, "battle", null, Layer.UI);

			// Activating once lets the prefab run its activation callbacks, and the view then
			// stays hidden until Setup activates it.
			view.gameObject.SetActive(true);
			view.gameObject.SetActive(false);

			return view;
		}

		/// <summary>
		/// 初期設定
		/// </summary>
		/// <param name="groupType"> 初期化対象のグループ </param>
		/// <param name="dispAntecedent"> 説明を載せるか </param>
		/// <param name="isHelper"> 助っ人か </param>
		public void Setup(ModelGroup.GroupType groupType, bool dispAntecedent, bool isHelper = false)
		{
			// Activated before StartCoroutine is called, because a coroutine cannot be started on
			// an inactive object.
			this.gameObject.SetActive(true);
			string holdText = "";
			TelopColor colorSetting = null;
			var time = time_;
			// Enemy and any unlisted group type use the enemy text and colours. The helper sound
			// effect plays only for a player-side helper.
			switch (groupType)
			{
				case ModelGroup.GroupType.Player:
					if (isHelper)
					{
						holdText = "battle_turn_coop";
						colorSetting = this.Helper;
                        GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
                        gameManager.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_HELPER_TURN_IN);
                    }
					else
					{
						holdText = "battle_turn_player";
						colorSetting = this.Player;
					}
					break;
				case ModelGroup.GroupType.Enemy:
				default:
					holdText = "battle_turn_enemy";
					colorSetting = this.Enemy;
					break;
			}

			// ターンテキスト設定処理
			TxtText.text = TALVORA.Text.Manager.GetText(holdText) + " " + TALVORA.Text.Manager.GetText("battle_turn");
			// The label is the localized side name, a space, then the localized turn word.
			// Outline, base and description colours all come from the chosen TelopColor.
			OutlineText.effectColor = colorSetting.ColorTxtOutline;

			ImgBase.color = colorSetting.ColorBase;

			// 最初の演出処理なら
			if (dispAntecedent)
			{
				this.ObjGradeBase.SetActive(true);
				// A helper turn still uses the player description key, because the check is on the
				// group type alone.
				holdText = (int)groupType == (int)ModelGroup.GroupType.Player ? "battle_antecedent_p" : "battle_antecedent_e";
				TxtDesc.text = TALVORA.Text.Manager.GetText(holdText);
				TxtDesc.color = colorSetting.ColorTxtDesc;

				time = timeLong_;

				animator_.SetTrigger(AnimTriggerFirstStart);
			}
			else
			{
				this.ObjGradeBase.SetActive(false);

				animator_.SetTrigger(AnimTriggerStart);
			}

			// Each Setup call starts its own countdown, and whichever countdown ends first hides
			// the view and clears the flag.
			isPlayTurnTelop_ = true;

			// 演出終了後に非表示にする
			StartCoroutine(DestroyDelayed(time));
		}

		/// <summary>
		/// Counts down with frame time, so 2.0 seconds at 60 frames per second is about 120 frames.
		/// The view is deactivated, not destroyed, so it can be used again.
		/// </summary>
		private IEnumerator DestroyDelayed(float time)
		{
			while(0 < time)
			{
				yield return null;
				time -= Time.deltaTime;
			}

			this.gameObject.SetActive(false);
			isPlayTurnTelop_ = false;
		}

		private void Awake()
		{

		}

		private void Start()
		{

		}

		private void Update()
		{

		}

		private void OnDestroy()
		{

		}

		/// <summary>
		/// 色設定用のクラス
		/// </summary>
		[Serializable]
		public class TelopColor
		{
			/// <summary>
			/// 帯部分の色
			/// </summary>
			[SerializeField]
			private Color colorBase_ = Color.white;

			/// <summary>
			/// 最初の演出で使われる説明文章の色
			/// </summary>
			[SerializeField]
			private Color colorTxtDesc_ = Color.white;

			/// <summary>
			/// 文字の縁取りカラー
			/// </summary>
			[SerializeField]
			private Color colorTxtOutline_ = Color.white;

			/// <summary>
			/// 帯部分の色
			/// </summary>
			public Color ColorBase
			{
				// All three colours default to white unless they are set in the inspector.
				get { return colorBase_; }
			}

			/// <summary>
			/// 最初の演出で使われる説明文章の色
			/// </summary>
			public Color ColorTxtDesc
			{
				get { return colorTxtDesc_; }
			}

			/// <summary>
			/// 文字の縁取りカラー
			/// </summary>
			public Color ColorTxtOutline
			{
				get { return colorTxtOutline_; }
			}
		}
	}
}
