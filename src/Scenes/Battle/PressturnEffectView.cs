/*
 * Plays a press-turn increase or decrease particle effect at a screen point reported by a battle
 * event, and then reports back whether it played. Create builds the view and Setup preloads one
 * hidden effect instance per type under the given root. Setup also subscribes to
 * EventHitPopupPosition, which stores the latest point and type in setPositionInfo_. Play(endPos,
 * func) then uses that pending info and either gives up at once with a false callback or starts
 * the PlayEffect coroutine, which ends with a true callback. Every path through Play leaves
 * setPositionInfo_ null, so the position event must arrive again before each Play.
 * PressturnConsumeResult is a separate data holder whose reset restores all four fields to their
 * defaults.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys;
using TALVORA.uGUI;
using Peltevex;
using Peltevex.Game.PlayerInfo;
using Peltevex.Utility;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// プレスターン消費結果
	/// </summary>
	public struct PressturnConsumeResult
	{
		/// <summary>
		/// 消費数
		/// </summary>
		public int decNum;

		/// <summary>
		/// 効果が追加で発動するか
		/// </summary>
		public bool bonusTurn;

		/// <summary>
		/// スキルの効果かのフラグ
		/// </summary>
		public bool isSkillAction;

		/// <summary>
		/// ダメージが発生しているか
		/// </summary>
		public bool isDamage;

		/// <summary>
		/// 初期化
		/// </summary>
		public void reset()
		{
			// Sets every field back to the value a new struct would have.
			decNum = 0;
			bonusTurn = false;
			isSkillAction = false;
			isDamage = false;
		}
	}

	public class PressturnEffectView : MonoBehaviour
	{
		/// <summary>
		/// エフェクト再生中か
		/// </summary>
		public bool IsPlaying
		{
			get { return isPlaying_; }
		}

		/// <summary>
		/// エフェクト終端点を変更する座標
		/// </summary>
		public Vector3 EndPos
		{
			get { return endPos_; }
			// Setting this makes the next PlayEffect move the effect target here instead of
			// leaving it where it is. The flag is cleared only after a PlayEffect run finishes, so
			// it stays set after a Play that returns false.
			set
			{
				endPos_ = value;
				isSetEndPos_ = true;
			}
		}

		#region Constants
		/// <summary>
		/// Create joins these two into the prefab path that it loads.
		/// </summary>
		private const string PrefabUIPrefix = "Prefabs/Battle/UI/";
		private const string ViewPrefabName = "battle_pressturn_effect";

		#endregion

		#region Variables
		/// <summary>
		/// Added to the converted local start point in PlayEffect, in the effect root's local
		/// units.
		/// </summary>
		[SerializeField]
		private Vector2 startOffset_ = Vector2.zero;

		/// <summary>
		/// The instance chosen by the latest Play call.
		/// </summary>
		GameObject effect_;
		private Transform effectRoot_;

		/// <summary>
		/// ターン変動エフェクトのプレハブデータ
		/// </summary>
		private Dictionary<EffectType, GameObject> effectDict_ = new Dictionary<EffectType, GameObject>();

		/// <summary>
		/// Copied from setPositionInfo_ before that field is cleared, so PlayEffect still has the
		/// point.
		/// </summary>
		private Vector3 startPos_ = Vector3.zero;
		private Vector3 endPos_ = Vector3.zero;

		private RectTransform rectTransform_;
		private Canvas canvas_;

		private bool isSetEndPos_ = false;

		/// <summary>
		/// Null means no effect is pending.
		/// </summary>
		private PositionInfo setPositionInfo_;

		//エフェクトコルーチン用
		private IEnumerator coroutineEffect_;
		//エフェクト終了時のコールバック
		private Action<bool> finishFunc_;
		//エフェクト再生中か
		private bool isPlaying_;

		#endregion

		/// <summary>
		/// エフェクトタイプ
		/// </summary>
		private enum EffectType
		{
			/// <summary>
			/// プレスターン増加
			/// </summary>
			PressturnUp,
			/// <summary>
			/// プレスターン減少
			/// </summary>
			PressturnDown,
		}

		/// <summary>
		/// 発動時に必要な位置情報の構造体
		/// </summary>
		private class PositionInfo
		{
			public EffectType type;
			public Vector3 position;
		}


		/// <summary>
		/// プレスターンビューの生成
		/// </summary>
		/// <param name="viewRoot">生成先</param>
		/// <param name="effectRoot">親画面のGameObject(位置合わせ用)</param>
		/// <returns>ビューGameObject</returns>
		public static PressturnEffectView Create(Transform viewRoot, Transform effectRoot)
		{
			// The prefab's root must carry a PressturnEffectView, because Setup is called on the
			// result without a null check.
			GameObject main = Peltevex.Sys.UI.Manager.Create(PrefabUIPrefix + ViewPrefabName, 
				viewRoot, null, null, TALVORA.uGUI.Layer.UI);

            PressturnEffectView view = main.GetComponent<PressturnEffectView>();


			view.Setup(effectRoot);

            return view;
        }

		/// <summary>
		/// 各プレハブ読み込みと初期化
		/// </summary>
		private void Setup(Transform effectRoot)
		{

			effectRoot_ = effectRoot;

			// Stores null when the load or the instantiation fails, so both keys always exist and
			// Play's indexer finds them. Dictionary.Add throws on a duplicate key, so Setup must
			// run only once per view.
			Action<EffectType, string> loadEffect = (type, effectName) => {

				GameObject asset =
					TALVORA.Ab.Manager.LoadAsset(effectName) as GameObject;

				if(asset == null)
				{
					effectDict_.Add(type, null);
					return;
				}

				GameObject effect = Peltevex.Sys.UI.Manager.Create(
					asset,
					effectRoot_,
					"battle",
					null,
					TALVORA.uGUI.Layer.UI
				);

				if (effect == null)
				{
					effectDict_.Add(type, null);
					return;
				}

				// Kept hidden until PlayEffect shows it.
				effect.SetActive(false);


				effectDict_.Add(type, effect);
			};

			// パーティクルエフェクトのデータ
			loadEffect(EffectType.PressturnUp, "eff_ui_increase_pressturn.prefab");
			loadEffect(EffectType.PressturnDown, "eff_ui_decrease_pressturn.prefab");

			// ターン表示の設定
			rectTransform_ = effectRoot.GetComponent<RectTransform>();
			// The canvas camera is used later to turn screen points into local points.
			canvas_ = effectRoot.GetComponentInParent<Canvas>();

			//指定位置情報取得
			BattleCommon.Singleton<EventManager>.Instance.AddListener<EventHitPopupPosition>(this, (instance) =>
			{

				// Cleared first, so an event with any other type still discards an earlier pending
				// point.
				setPositionInfo_ = null;

				PositionInfo info = null;

				switch (instance.type)
				{
					case EventHitPopupPosition.EffectType.Up:
						info = new PositionInfo();
						info.type = EffectType.PressturnUp;
						info.position = instance.screenPoint;
						break;
					case EventHitPopupPosition.EffectType.Down:
						info = new PositionInfo();
						info.type = EffectType.PressturnDown;
						info.position = instance.screenPoint;
						break;
					default:
						return;
				}

				setPositionInfo_ = info;
			});
		}

		/// <summary>
		/// 最終再生点を指定して再生
		/// </summary>
		public bool Play(Vector2 endPos, Action<bool> func)
		{
			// The Vector2 becomes a Vector3 with z = 0.
			EndPos = endPos;
			finishFunc_ = func;

			return Play();
		}

		/// <summary>
		/// カメラのポジションに沿って再生
		/// </summary>
		private bool Play()
		{
			//連続魔を消費する場合はプレスターンは表示しない
			EventGetBattleInfo evInfo = new EventGetBattleInfo();
			// The event object is filled with battle state by the trigger and then read below.
			EventManager.SafeTrigger(evInfo);
			// When a chain skill is used, no press-turn effect is shown and the pending point is
			// dropped.
			if (evInfo.isChainSkill)
			{
				setPositionInfo_ = null;
				if (finishFunc_ != null)
				{
					finishFunc_(false);
				}
				return false;
			}

			//位置情報を先に判定
			if (setPositionInfo_ == null)
			{
				if (finishFunc_ != null)
				{
					finishFunc_(false);
				}
				return false;
			}


			//増加での効果中はスルー
			//ターン中のマストカ発動時はスルー
			if (evInfo.isBonusTurn && setPositionInfo_.type == EffectType.PressturnUp)
			{
				setPositionInfo_ = null;
				if (finishFunc_ != null)
				{
					finishFunc_(false);
				}
				return false;
			}

			startPos_ = setPositionInfo_.position;

			GameManager gm = BattleCommon.Singleton<GameManager>.Instance;

			//エフェクト取得
			if (setPositionInfo_.type == EffectType.PressturnUp) {
				// Setup adds both keys, so the lookup succeeds, but its value can be null.
				effect_ = effectDict_[EffectType.PressturnUp];
				gm.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_PTB_UP);
			}
			else {
				effect_ = effectDict_[EffectType.PressturnDown];
				gm.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_PTB_DOWN);
			}

			if (effect_ == null)
			{
				setPositionInfo_ = null;
				if (finishFunc_ != null)
				{
					finishFunc_(false);
				}
				return false;
			}
			
			// Consumed here, so the same hit cannot be played twice.
			setPositionInfo_ = null;

			coroutineEffect_ = PlayEffect();
			StartCoroutine(coroutineEffect_);

			return true;
		}


		/// <summary>
		/// 指定位置情報の消去
		/// </summary>
		public void InfoClear()
		{
			setPositionInfo_ = null;
		}

		#region Effectのコルーチンで位置修正
		/// <summary>
		/// エフェクト再生とカメラに合わせた位置調整
		/// </summary>
		/// <returns></returns>
		private IEnumerator PlayEffect()
		{
			isPlaying_ = true;

			// Kept in a local, so a later Play that reassigns effect_ does not change this run.
			GameObject instantEffect = effect_;

			//エフェクトデータがなければ終了
			if(instantEffect == null)
			{
				if(finishFunc_ != null)
				{
					finishFunc_(true);
				}
				yield break;
			}

			// Turning it off and then on enables it again even if it was already active, so
			// components that start on enable run again.
			instantEffect.SetActive(false);
			instantEffect.SetActive(true);

			EffectCollectionView effectView =
				instantEffect.GetComponentInChildren<EffectCollectionView>();

			ParticleSystem effectParticle =
				instantEffect.GetComponentInChildren<ParticleSystem>();

			// Read before any change. The default branch below writes this same value back, so the
			// target keeps its current position.
			var defaultEndPos = effectView.Target.transform.position;


			Vector2 localPosition = Vector2.zero;
			// Converts the screen point to a point in the root's local space. For example, a local
			// result of (120, -40) with startOffset_ (0, 50) places the effect at (120, 10, 0).
			RectTransformUtility.ScreenPointToLocalPointInRectangle(
				rectTransform_,
				startPos_,
				canvas_.worldCamera,
				out localPosition
			);

			localPosition += startOffset_;

			//エフェクトを画面映像に合わせる
			effectView.transform.localPosition = new Vector3(
				localPosition.x,
				localPosition.y,
				0.0f);

			//エフェクトの描画順を調整
			BattleCommon.SetParticleOrderInLayer(effectView.gameObject, Const.OrderInLayer.PressEffParticle);

			//終端点を調整
			if(isSetEndPos_)
			{
				//変更のあるとき
				effectView.Target.transform.position = endPos_;
			}
			else
			{
				//デフォルトのとき
				effectView.Target.transform.position = defaultEndPos;
			}

			//エフェクトの処理終了を待つ
			while (effectParticle.isPlaying)
			{
				yield return null;
			}

			// EndPos applies to one run only, so its flag is cleared here together with the
			// playing state.
			isPlaying_ = false;
			isSetEndPos_ = false;

			//エフェクトを非表示にして終了
			instantEffect.SetActive(false);
			if (finishFunc_ != null)
			{
				finishFunc_(true);
			}
		}

		#endregion

		#region 未使用のメソッド
		void Awake()
		{

		}

		void Start()
		{

		}

		void Update()
		{

		}
		#endregion

		#region General event handling
		/// <summary>
		/// Gives the event manager the same owner object that Setup registered its listener under.
		/// </summary>
		void OnDestroy()
		{
			EventManager.SafeAllRemove(this);
		}
		#endregion
	}
}
