/*
 * Shows the result screen after a devil awakens, comparing its stats before and after. Create
 * loads the prefab, empties every gauge, plays a voice line, hooks two animation events and fills
 * the texts with starting values. StartAnimation then runs ResultDispProc, which waits for both
 * events before it draws the final gauges, the completion message, the new stats with their
 * increases and the skill icons, and last adds a next button. The two bool flags are the only
 * state shared between the animation callbacks and that coroutine, so Create must run before
 * StartAnimation.
 */
using TALVORA.uGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Game.Drama;
using Peltevex.Game.Facility;
using Peltevex.Http.Awaken;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Buildup;
using Peltevex.Sys.Sound;
using Peltevex.Sys.UI;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.Awaken.AwakenResult {

  public class View : Peltevex.Utility.MVC.View {
    #region pass to model.
    /// <summary>
    /// Invoked by the next button made at the end of ResultDispProc with no null check, so it must
    /// be set before that button can be pressed.
    /// </summary>
    public System.Action onClickClose;
    /// <summary>
    /// Receives the skill of a tapped or long-pressed skill icon; if left null, taps do nothing.
    /// </summary>
    public System.Action<SCSkill> onClickSkill;
    #endregion
    #region list field.
    [SerializeField] Transform trnMsgRoot;
    [SerializeField] Transform trnCloseRoot;

    [SerializeField] Animator sceneAnim;
    [SerializeField] AnimEventReceiver sceneAnimEventReceiver;
    [SerializeField] Transform[] skillItemRoots;
    [SerializeField] Transform txtAwakenGotSkill;

    [SerializeField] Text txtHp;
    [SerializeField] Text txtHpInc;
    [SerializeField] Transform trnHpUp;

    /// <summary>
    /// At most four entries, in the order patk, pdef, matk, mdef, matching the four-item value
    /// arrays.
    /// </summary>
    [SerializeField] Text[] txtBattleStats;
    [SerializeField] Text[] txtBattleStatsInc;
    [SerializeField] Transform[] trnBattleStatsUp;
    /// <summary>
    /// At most five entries, in the order str, mag, vit, agi, luk, matching the value arrays built
    /// in Initialize and StatusSetup.
    /// </summary>
    [SerializeField] Text[] txtCharaStats;
    [SerializeField] Text[] txtCharaStatsInc;

    //レベルMAXが255ののため 256基準でゲージ表示
    [SerializeField] Image[] imgCharaStatsGauge;	// 最終ステータス
    [SerializeField] Image[] imgCharaStatsGaugeEx;	// 最終ステータス
    [SerializeField] Image[] imgCharaStatsIncGauge;	// 上昇量ゲージ
    [SerializeField] Image[] imgCharaStatsIncGaugeEx;	// 上昇量ゲージ
    /// <summary>
    /// Offset for a full 256-point gauge; StatusSetup moves each increase gauge by this times the
    /// fraction of 256 already filled, so the increase starts where the old value ends.
    /// </summary>
    [SerializeField] Vector3 vecMove = new Vector3(160.46f, 92.57f, 0f);
    private const float DEVIL_PARAMETER_MAX = 256f;
    #endregion
    /// <summary>
    /// Both flags are set by the animation receiver's entry-done and gauge events; ResultDispProc
    /// polls them, one frame per check.
    /// </summary>
    private bool entry_done = false;
    private bool gauge_start = false;

    public static View Create(SCDevil before, SCDevil after, SCSkill[] awakeSkills) {
      var ui = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Awaken/awaken_result_ui", null, "awaken_result");
      ui.Setup(before,after, awakeSkills);
      return ui;
    }

    /// <summary>
    /// Needs the view built by Create first, because the coroutine waits on flags that only the
    /// callbacks hooked in Setup can set.
    /// </summary>
    public void StartAnimation(SCDevil prevDevil, SCDevil resultDevil, SCSkill[] awakeSkills) {
      StartCoroutine(ResultDispProc(prevDevil, resultDevil, awakeSkills));
    }

    public void OnDramaStart(int idx) {    
      OnTutorialDramaStart(idx);
    }
    public void OnDramaEnd(int idx) {    
      OnTutorialDramaEnd(idx);
    }
    /// <summary>
    /// Tags the first skill slot and the first character stat increase text so the tutorial drama
    /// can find and highlight them.
    /// </summary>
    public void OnTutorialDramaStart(int idx) {
      //tutorial draw.
      skillItemRoots[0].tag      = "tutorial_tgt_node_0";       //技右上四角.
      txtCharaStatsInc[0].tag    = "tutorial_tgt_node_1";       //STRの強化.
    }
    public void OnTutorialDramaEnd(int idx) {
    }
    // private start.
    private void Setup(SCDevil prevDevil, SCDevil resultDevil, SCSkill[] awakeSkills) {

      //ゲージを初期化.
      for (int i = 0; i < imgCharaStatsGauge.Length; ++i) {	// 最終値
        imgCharaStatsGauge[i].fillAmount   = 0f;
        imgCharaStatsGaugeEx[i].fillAmount = 0f;
      }


      for (int i = 0; i < imgCharaStatsIncGauge.Length; ++i) {	// 上昇量値
        imgCharaStatsIncGauge[i].fillAmount   = 0f;
        imgCharaStatsIncGaugeEx[i].fillAmount = 0f;
      }


		  //エフェクトのボイス.
      Peltevex.Sys.Sound.Voice.Player.Play(Serif.CueSheetName, Serif.GetBuildupResultVoice(0));
      // The callbacks are attached here, before any animation is triggered, so events fired by the
      // entry animation are not missed.
      sceneAnimEventReceiver.onEntryDoneEvent = delegate () {
        this.entry_done = true;
      };
      sceneAnimEventReceiver.onGaugeEvent = delegate () {
        this.gauge_start = true;
      };

      Initialize(prevDevil, resultDevil, awakeSkills);
    }
    private void OnClickClose() {
      this.onClickClose();
    }
    private GameObject CreateUpArrow(Transform root) {
        return Peltevex.Sys.UI.Manager.Create("Prefabs/Buildup/status_up_arrow", root);
    }

    /// <summary>
    /// Before the animation, HP and battle stats show the old values while character stats already
    /// show the new ones; all increase texts start blank until StatusSetup fills them.
    /// </summary>
    private void Initialize(SCDevil before, SCDevil after, SCSkill[] awakeSkills) {
      //HP.
      txtHp.text    = before.hp.ToString();
      txtHpInc.text = string.Empty;
      //戦闘ステ.
      int[] dev_before = new int[] { before.patk, before.pdef, before.matk, before.mdef };
      for (int i = 0; i < txtBattleStats.Length; ++i) {
        txtBattleStats[i].text = dev_before[i].ToString();
      }
      for (int i = 0; i < txtBattleStatsInc.Length; ++i) {
        txtBattleStatsInc[i].text = string.Empty;
      }

      //キャラステ.
      int[] chara = new int[] { after.str, after.mag, after.vit, after.agi, after.luk };
      for (int i = 0; i < txtCharaStats.Length; ++i) {
        txtCharaStats[i].text = chara[i].ToString();
      }
      for (int i = 0; i < txtCharaStatsInc.Length; ++i) {
        txtCharaStatsInc[i].text = string.Empty;
      }

      //取った技のテキスト.
      SkillGetTextSetup(awakeSkills);
    }

    /// <summary>
    /// 最初の能力を表示.
    /// </summary>
    private IEnumerator ResultDispProc(SCDevil before, SCDevil after, SCSkill[] awakeSkills) {
      //シーンが始まったら
      sceneAnim.SetTrigger("entry");
      Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.BUP_AWAKEN_SKILL_OPEN);
      while(!this.entry_done) {
        yield return null;
      }
      //アニメーションがゲージ開始したら
      while (!this.gauge_start) {
        yield return null;
      }
      //ゲージが描画され終わったら処理が始まる.
      yield return StartCoroutine(GaugeSetup(before, after));
      MessageSetup();
      StatusSetup(before, after);
      SkillIconSetup(after, awakeSkills);

      var btn_next = ButtonNext.Create(trnCloseRoot);
      btn_next.onClick = delegate () {
        onClickClose();
      };

    }

    /// <summary>
    /// ゲージが出始めるする合図を設定.
    /// </summary>
    private IEnumerator GaugeSetup(SCDevil before, SCDevil after) {


      // Stats are taken as floats so the division below gives a fraction; one gauge holds up to
      // 256 and anything above that spills into the Ex gauge.
      float[] chara_val = new float[] { after.str, after.mag, after.vit, after.agi, after.luk };


      yield return null;


      for (int i = 0; i < imgCharaStatsGauge.Length; ++i) {
        int gap = (int)chara_val[i] - (int)DEVIL_PARAMETER_MAX;	// 256超過分の値
        // Example: str 128 gives 0.5; str 300 fills this gauge (1.17 clamped to 1) and leaves gap
        // 44, so the Ex gauge gets 44/256, about 0.17. The 0.011 floor keeps a thin sliver visible
        // even for a value of 0.
        imgCharaStatsGauge[i].fillAmount = Mathf.Clamp(chara_val[i] / DEVIL_PARAMETER_MAX, 0.011f, 1f);	// 最大256で表示
        if (gap > 0)
        {
            imgCharaStatsGaugeEx[i].fillAmount = Mathf.Clamp(gap / DEVIL_PARAMETER_MAX, 0.011f, 1f);	// 最大256で表示
        }
        else
        {
            imgCharaStatsGaugeEx[i].fillAmount = 0;	// 非表示
        }
      }

      entry_done = true;
    }


    /// <summary>
    /// Spawns the awaken message prefab under trnMsgRoot, starts its entry animation and puts the
    /// localized completion text into its txt_awaken child, found by path.
    /// </summary>
    private void MessageSetup() {
      var path = "Prefabs/Awaken/msg_awaken";
      GameObject msg_prfb = Peltevex.Sys.UI.Manager.Create(path, trnMsgRoot, "evolve_result");
      var anim = msg_prfb.GetComponentInChildren<Animator>();
      anim.SetTrigger("entry");
      //メッセージ.
      var badge_txt_body_0 = trnMsgRoot.transform.Find("msg_awaken/base/txt_awaken").GetComponent<Text>();
      badge_txt_body_0.text = TALVORA.Text.Manager.GetText("awaken_complete");
    }
    /// <summary>
    /// Index i ties together the skill, its root in skillItemRoots and slot i of the devil's
    /// base-data skill list, whose is_learn flag goes to the icon. Entries that are null or unknown
    /// to the skill master get no icon, and a tap and a long press both report the skill through
    /// OnClickSkill.
    /// </summary>
    private void SkillIconSetup(SCDevil devil, SCSkill[] awakeSkills) {
      if (awakeSkills != null) {
        for (int i = 0; i < awakeSkills.Length; ++i) {
          if (awakeSkills[i] == null || Context.FindDevilSkill(awakeSkills[i].id) == null) {
            continue;
          }
          var bd = Context.FindDevil(devil.id);
          var is_bdskl_all_released_and_onlyskl_flag = false;
          var skill_item_view = SkillItemView.Create(awakeSkills[i], null, 0, false, bd.skl[i].is_learn, is_bdskl_all_released_and_onlyskl_flag, true, skillItemRoots[i], "entry");
          SCSkill skill = awakeSkills[i];
          skill_item_view.onClick = delegate (int idx, bool is_awk) {
            OnClickSkill(skill);
          };
          skill_item_view.onLongPress = delegate(int idx, bool is_awk) {
            OnClickSkill(skill);
          };
        }
      }
    }
    /// <summary>
    /// Hides the got-skill label when the array is null, empty, or has no entry that is non-null
    /// and known to the skill master; otherwise the label is left as it is.
    /// </summary>
    private void SkillGetTextSetup(SCSkill[] awakeSkills) {
      //NULLばかりだったら
      //非表示にしておく.
      bool result = false;
      if (awakeSkills != null) {
        for (int i = 0; i < awakeSkills.Length; ++i) {
          if (awakeSkills[i] == null || Context.FindDevilSkill(awakeSkills[i].id) == null) {
              continue;
          }
          result = true;
        }
      }

      //技獲得が一つもなかったら.
      if (result == false) {
        txtAwakenGotSkill.gameObject.SetActive(result);
      }

    }

    private void StatusSetup(SCDevil before, SCDevil after) {
      //最終ステータスはレスポンスするSCDevilから.
      txtHp.text = after.hp.ToString();    
      //前回のデビルから増減分はResponse側にある.
      if (0 < ((after.hp + before.hp_bns) - before.hp)) {
        txtHpInc.text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", ((after.hp + before.hp_bns) - before.hp).ToString());
        CreateUpArrow(trnHpUp);
      } else {
        txtHpInc.text    = ((after.hp + before.hp_bns) - before.hp).ToString();
      }
      //戦闘ステ.
      int[] devil_after = new int[] { after.patk, after.pdef, after.matk, after.mdef };
      for (int i = 0; i < txtBattleStats.Length; ++i) {
        txtBattleStats[i].text = devil_after[i].ToString();
      }
      int[] devil_after_inc = new int[] { 
        (after.patk + before.patk_bns) - before.patk, 
        (after.pdef + before.pdef_bns) - before.pdef,
        (after.matk + before.matk_bns) - before.matk,
        (after.mdef + before.mdef_bns) - before.mdef};
      for (int i = 0; i < txtBattleStatsInc.Length; ++i) {
        if (0 < devil_after_inc[i]) {
          txtBattleStatsInc[i].text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", devil_after_inc[i].ToString());
          CreateUpArrow(trnBattleStatsUp[i]);
        } else {
          txtBattleStatsInc[i].text = devil_after_inc[i].ToString();
        }
      }
      //キャラステ.
      int[] chara = new int[] { after.str, after.mag, after.vit, after.agi, after.luk };
      for (int i = 0; i < txtCharaStats.Length; ++i) {
        txtCharaStats[i].text = chara[i].ToString();
      }
      int[] chara_inc = new int[] { 
        (after.str - before.str), 
        (after.mag - before.mag),
        (after.vit - before.vit),
        (after.agi - before.agi),
        (after.luk - before.luk)};
      for (int i = 0; i < txtCharaStatsInc.Length; ++i) {
        if (0 < chara_inc[i]) {
          txtCharaStatsInc[i].text = TALVORA.Text.Manager.GetText("battle_result_plus_txt", chara_inc[i].ToString());
        } else {
          txtCharaStatsInc[i].text = chara_inc[i].ToString();
        }
      }

      //ゲージの描画.
      int[] inc = new int[] {
        (after.str - before.str),
        (after.mag - before.mag),
        (after.vit - before.vit),
        (after.agi - before.agi),
        (after.luk - before.luk) };

      int[] base_val = new int[] {
        before.str,
        before.mag,
        before.vit,
        before.agi,
        before.luk
      };

      // Only positive increases get a gauge; for those, the old value is first reduced to its
      // place within the current 256 band.
      for (int i = 0; i < imgCharaStatsIncGauge.Length; ++i) {
        if (inc[i] > 0) {
          int before_value = 0;

          // Example: an old value of 300 becomes 44 on the gauge; a value of exactly 256 is not
          // reduced.
          if (base_val[i] > DEVIL_PARAMETER_MAX) {
            before_value = base_val[i] - 256;
          } else {
            before_value = base_val[i];
          }

          int total = before_value + inc[i];

          // When old plus increase passes 256, this gauge fills only to the end of the band and
          // the rest goes to the Ex gauge. Example: old 200 with increase 100 gives total 300, so
          // this gauge gets 56/256 (about 0.22) and the Ex gauge 44/256 (about 0.17).
          if (total > DEVIL_PARAMETER_MAX) {
            imgCharaStatsIncGauge[i].fillAmount = Mathf.Clamp((DEVIL_PARAMETER_MAX - before_value) / DEVIL_PARAMETER_MAX, 0.011f, 1f);
            int exceeded = total - 256;
            imgCharaStatsIncGaugeEx[i].fillAmount = Mathf.Clamp(exceeded / DEVIL_PARAMETER_MAX, 0.011f, 1f);
          } else {
            imgCharaStatsIncGauge[i].fillAmount = Mathf.Clamp(inc[i] / DEVIL_PARAMETER_MAX, 0.011f, 1f);
            imgCharaStatsIncGaugeEx[i].fillAmount = 0; // 非表示
          }
          RectTransform component_rect = imgCharaStatsIncGauge[i].rectTransform;
          // Adds to the current position rather than setting it; an old value of 200 moves it by
          // vecMove times about 0.78.
          component_rect.localPosition += vecMove * (before_value / DEVIL_PARAMETER_MAX);

          RectTransform exgauge_rect = imgCharaStatsIncGaugeEx[i].rectTransform;
          exgauge_rect.localPosition += vecMove * 0;
        }
        else {
          imgCharaStatsIncGauge[i].fillAmount   = 0f;
          imgCharaStatsIncGaugeEx[i].fillAmount = 0f;
        }
      }

    }
    private void OnClickSkill(SCSkill skill) {
      if (this.onClickSkill != null) {
        this.onClickSkill(skill);
      }
    }

    // Unity events.
    void Awake() {

    }
    void Start() {

    }
    void Update() {
      
    }

    void OnDestroy() {
    }
  }
}
