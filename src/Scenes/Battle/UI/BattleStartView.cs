/*
 * Plays the summon and battle-start intro. Create looks up the player group's summoner, loads its
 * effect prefab and runs Setup, which sets sorting orders and, for the full version, loads the
 * summoner's Spine model. Entry or ShortEntry then start the animator, and events arriving through
 * receiver_ drive the status display, emitters, sounds, the handoff to summonSequence and the end
 * flag polled by IsEnd. AnimationSkip cuts the intro short.
 */
using System;
using Peltevex.Common.UI;
using Peltevex.Common.Animation;
using Peltevex.Common;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI
{
  public class BattleStartView : MonoBehaviour
  {
    public System.Action onAppearStatus = null;
    public System.Action OnSummonStart = null;
    [SerializeField]
    private WipePartsEmitter[] emitters = null;
    [SerializeField]
    private Renderer[] particleRenderer = null;
    [SerializeField]
    private EventReceiver receiver_ = null;

    [SerializeField]
    private SummonSequence summonSequence = null;
    [SerializeField]
    private Transform trsSpainRoot_ = null;
    [SerializeField]
    private Animator animator_ = null;

    [SerializeField]
    private float spineAnimEntryDelay_ = 0.5f;
    [SerializeField]
    private float battleStartSkipDelay_ = 0f;
		[SerializeField]
		private bool useSpine = true;
    [SerializeField]
    private SpineFade spineFade_ = null;

    /// <summary>
    /// Format patterns filled with the summoner's img field to pick per-summoner assets.
    /// </summary>
    private const string SpineFileaname = "spn_btl_{0}.prefab";
    private const string StartEffFilename = "battle_start_{0}.prefab";
    private const string SpineKey = "spn_btl_{0}";

    private GameObject spine_ = null;

    /// <summary>
    /// Set only by animation event 1; AnimationSkip leaves it untouched.
    /// </summary>
    private bool mIsEnd = false;

    public bool IsEnableSkip
    {
      get;
      private set;
    }

    public static BattleStartView Create(Transform root, int orderInLayer, bool isShort = false)
    {
      var gameManager = BattleCommon.Singleton<GameManager>.Instance;
      var model = gameManager.Model;

      // 召喚獣情報取得
      var scbd = Context.FindSummoner(model.PlayerGroup.Summoner.Id);
      if (scbd == null)
      {
        // No matching summoner means no view is created and callers get null.
        return null;
      }

      var prefab = TALVORA.Ab.Manager.LoadAsset(string.Format(StartEffFilename, scbd.img));
      var ui = Sys.UI.Manager.Create<BattleStartView>(prefab, root, "battle");
      ui.Setup(orderInLayer, scbd, isShort);
      return ui;
    }

    public void Entry()
    {
      //「HIGH」で振動開始
      Sys.Vibrator.Player.Play(2.805f, 0.09f);
      // スキップ設定
      this.IsEnableSkip = false;

      this.gameObject.SetActive(true);
      this.animator_.SetTrigger("entry");

      // スキップ設定
      StartCoroutine(BattleCommon.WaitActionWithParam(this.battleStartSkipDelay_, () =>
      {
        // Skip is refused from the start of Entry until this callback runs.
        this.IsEnableSkip = true;
      }));
      // Spineアニメ
      StartCoroutine(BattleCommon.WaitActionWithParam(this.spineAnimEntryDelay_, () =>
      {
        // The Spine model may be gone by now, destroyed by a skip or event 3, or never loaded for
        // the short version.
        if (this.spine_ != null)
        {
          var spnAnim = spine_.GetComponent<Spine.Unity.SkeletonAnimation>();
          if (spnAnim != null)
          {
            spnAnim.AnimationName = "entry";
          }
        }
      }));

      var gameManager = BattleCommon.Singleton<GameManager>.Instance;
      gameManager.Sound.PlaySE(Sound.SE_SYS_CMN.BTL_SUMMON_ANM01);
    }

    public void ShortEntry()
    {
      this.gameObject.SetActive(true);
      this.animator_.SetTrigger("dungeon_entry");
    }

    public bool IsEnd()
    {
      return mIsEnd;
    }

    public void Hide()
    {
      this.gameObject.SetActive(false);
    }

    public void SetSummonSequence(SummonSequence ss)
    {
      this.summonSequence = ss;
    }

    private void Setup(int orderInLayer, Peltevex.Http.Summoner.SCBD scbd, bool isShort = false)
    {
      var gameManager = BattleCommon.Singleton<GameManager>.Instance;
      var model = gameManager.Model;

      this.receiver_.onEvent = OnAnimationEvent;

      this.mIsEnd = false;

      // 表示範囲
      var rectTransform = this.GetComponent<RectTransform>();
      // A zero sizeDelta makes the rect match exactly the area its anchors span.
      rectTransform.sizeDelta = new Vector2(0.0f, 0.0f);
      // 表示優先度
      foreach (var particle in this.particleRenderer)
      {
        // Particles and every child canvas share orderInLayer so the intro draws in one layer
        // slot.
        particle.sortingOrder = orderInLayer;
      }
      foreach (var canvas in GetComponentsInChildren<Canvas>())
      {
        canvas.sortingOrder = orderInLayer;
      }

      if (scbd != null)
      {
				if (!isShort) {
					// The short version never loads a Spine model, and its particles are switched
					// off below.
					if (useSpine) {
            var prefab = TALVORA.Ab.Manager.LoadAsset(string.Format(SpineFileaname, scbd.img));
            this.spine_ = Sys.UI.Manager.Create(prefab, this.trsSpainRoot_);
						spine_.name = "spine";

            if (this.spineFade_ != null)
            {
              this.spineFade_.Init(spine_);
            }

            var spineImage = this.spine_.GetComponentInChildren<MeshRenderer>();
						if (spineImage != null) {
								// Matching sortingOrder keeps the Spine mesh at the same draw
								// order as the particles and canvases.
								spineImage.sortingOrder = orderInLayer;
						}
					}
				}
      }

      if (isShort)
      {
        foreach (var ptcl in this.particleRenderer)
        {
          ptcl.enabled = false;
        }
      }

      // Toggling off then on runs OnDisable and OnEnable on the view and its children, leaving it
      // active.
      this.gameObject.SetActive(false);
      this.gameObject.SetActive(true);
    }

    private void OnAnimationEvent(int id)
    {
      // Each id is tested separately; ids outside 0 to 5 do nothing.
      if (id == 0)
      {
        if (this.onAppearStatus != null)
        {
          this.onAppearStatus();
        }
      }
      if (id == 1)
      {
        mIsEnd = true;
      }
      if (id == 2)
      {
        for (var i = 0; i < this.emitters.Length; ++i)
        {
          this.emitters[i].Entry();
        }
      }
      //（Spine破棄, 召喚演出>戦闘開始演出へ遷移させる）
      if (id == 3)
      {
        // Destroying the Spine first means a later skip or delayed Entry callback finds spine_
        // null and does nothing.
        this.SpineDestroy();
        if (this.summonSequence != null)
        {
          //　召喚の停止を行い、戦闘開始をさせる。
          this.summonSequence.PlayBattleStart();
        }
      }

      if (id == 4)
      {
        if (this.OnSummonStart != null)
        {
          this.OnSummonStart();
        }
      }

      if (id == 5)
      {
        var gameManager = BattleCommon.Singleton<GameManager>.Instance;
        gameManager.Sound.PlaySE(Sound.SE_SYS_CMN.BTL_SUMMON_ANM02);
      }
    }

    /// <summary>
    /// Skip removes the Spine model, jumps the animator with the skip trigger, hides particles and
    /// stops the vibration begun in Entry.
    /// </summary>
    public void AnimationSkip()
    {
      this.SpineDestroy();
      this.animator_.SetTrigger("skip");

      foreach (var particle in this.particleRenderer)
      {
        particle.enabled = false;
      }

      Sys.Vibrator.Player.Stop();
    }

    private void SpineDestroy()
    {
      if (this.spine_ != null)
      {
        Destroy(this.spine_.gameObject);
        // Clearing the field lets SpineDestroy be called from both event 3 and AnimationSkip.
        this.spine_ = null;
      }
    }
  }
}
