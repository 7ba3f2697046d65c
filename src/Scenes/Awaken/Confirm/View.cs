/*
 * Builds the awaken confirm screen: the devil's icon, name and race, a text listing each skill it
 * will gain, the cost, and a guide character line. The cost is either the devil's awaken items,
 * paid with the yes button, or one scroll, paid with a resource button that shows how many are
 * held. Both paths end in OnClickYes, which forwards to onClickYes. Icon and item taps go out
 * through the public actions, and Hide, Show, End and Restart toggle the canvas, the guide
 * character and the info message as the scene leaves and returns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Peltevex.Game;
using Peltevex.Game.Devil;
using Peltevex.Game.Drama;
using Peltevex.Game.Facility;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Scenes.Buildup;
using Peltevex.Sys.UI;
using Peltevex.Utility.MVC;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Awaken.Confirm {

  public class View : Peltevex.Utility.MVC.View {
    public Action onClickYes;
    public Action onClickNo;
    public Action<SCDevil> onLongPressDevil;
    public Action<Peltevex.Http.Prize.SCPrize> onClickItem;

    [SerializeField] Animator      anim;
    [SerializeField] Transform     trsBtnIconRoot;
    private IconSBtnView btnIcon;
    [SerializeField] Text          txtDevilRace;
    [SerializeField] Text          txtDevilName;
    [SerializeField] Text          txtDevilNewAbility;
    [SerializeField] Text          txtUseItemTitle;
    [SerializeField] TextWithRawImage txtUseItemHave;
    [SerializeField] Transform[] trsItemRoots;
    [SerializeField] ButtonCommon  btnYes;
    [SerializeField] RectTransform trsBtnCostRoot;
    private GameObject infoObj = null;
    [SerializeField] Transform charaRoot;
    private CharaView charaView;
    [SerializeField] Text charaTxt;

    [SerializeField] Canvas canvas;
    // public api.

    public static View Create(SCDevil devil, int hasScrollNum, bool useScroll) {
      // Built in the awaken_confirm group, which the scene clears on destroy.
      var ui = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Awaken/awaken_confirm_ui", null, "awaken_confirm", null, TALVORA.uGUI.Layer.UI, true);
      ui.Setup(devil, hasScrollNum, useScroll);
      return ui;
    }

    /// <summary>
    /// Also hides the info message, which Hide alone leaves showing.
    /// </summary>
    public void End() {
      if (infoObj != null) {
        this.infoObj.SetActive(false);
      }

      Hide();
    }

    public override void Hide() {
      if (charaView != null) {
        this.charaView.Hide();
      }

      canvas.enabled = false;
    }

    public override void Show() {
      if (charaView != null) {
        this.charaView.Show();
      }

      canvas.enabled = true;
    }
    public void Restart() {
      Show();

      if (charaView != null) {
        this.charaView.Show();
      }
      if (infoObj != null) {
        this.infoObj.SetActive(true);
      }

    }

    /// <summary>
    /// Expects the devil to be in the base data and to have at least one awake item, since the item
    /// root is picked by that count minus one.
    /// </summary>
    private void Setup(SCDevil devil, int hasScroollNum, bool useScroll) {
      this.infoObj = InfoView.Create(TALVORA.Text.Manager.GetText("awaken_confirm_msg"), "awaken_confirm").gameObject;
      var devBef = devil;

      // Icon
      btnIcon = IconSBtnView.Create(devBef, trsBtnIconRoot);
      // A tap and a long press both open the devil details.
      btnIcon.onClick     = this.OnLongPressDevil;
      btnIcon.onLongPress = this.OnLongPressDevil;

      // 説明文
      var bd = Context.FindDevil(devBef.id);
      txtDevilName.text = bd.name;
      txtDevilRace.text = Context.FindDevilRaceName(bd.race);

      txtDevilNewAbility.text = string.Empty;


      SCSkill[] get_skils = Model.GetAwakeSkills(devil);

      // One line per skill from Model.GetAwakeSkills, each ending in a newline, followed by a
      // fixed status-up line.
      foreach (var skill in get_skils) {


        Http.DevilSkill.SCBD skill_bd = Context.FindDevilSkill(skill.id);

        txtDevilNewAbility.text += TALVORA.Text.Manager.GetText("awaken_confirm_get_skill",skill_bd.name) + "\n";

      }

      txtDevilNewAbility.text += TALVORA.Text.Manager.GetText("awaken_confirm_status_up");



      // 必要素材
      var itemRoot = trsItemRoots[bd.awake_items.Length - 1];
      if (!useScroll) {
        for (int i = 0; i < itemRoot.childCount; i++) {
          var item = bd.awake_items[i];
          var view     = Game.Prize.View.Create(new Http.Prize.SCPrize() { id = item.id, type = (int)Http.Prize.Type.Item, num = item.num }, itemRoot.GetChild(i));
          view.onClick = OnClickItem;
          // A tap and a long press both report the item through onClickItem.
          view.onLongPress = OnLongPressItem;
        }

        txtUseItemTitle.text = TALVORA.Text.Manager.GetText("awaken_remove_confirm_title");
        txtUseItemHave.gameObject.SetActive(false);
        //decideに紐づけ.
        btnYes.Btn.onClick.AddListener(this.OnClickYes);
      } else {
        // With a scroll, no item icons are built; the held count is shown instead, and the yes
        // button is replaced by a cost button priced at one scroll.
        itemRoot = trsItemRoots[0];
        Http.Prize.SCPrize scItem = new Http.Prize.SCPrize();
        scItem.id   = (int)Http.Item.ID.Scroll;
        scItem.num  = hasScroollNum;
        scItem.type = (int)Http.Prize.Type.Item;

        txtUseItemTitle.text = TALVORA.Text.Manager.GetText("awaken_confirm_has_item_num");
        txtUseItemHave.gameObject.SetActive(true);
        string iconName_have = Peltevex.Common.Context.PrizeToIconName(scItem);
        TextManager.SetText(txtUseItemHave, "game_icon_num", iconName_have, hasScroollNum.ToString());

        btnYes.gameObject.SetActive(false);
        var btnCost = ButtonResource.Create(TALVORA.Text.Manager.GetText("awaken_scroll"), TALVORA.Text.Manager.GetText("game_icon_num", iconName_have, "1"), ButtonResource.TextColor.Normal,
                                            delegate () {this.OnClickYes(); }, null, trsBtnCostRoot, "awaken_confirm", ButtonResource.Size.Small, Cue.DecideNormal);
      }

      anim.SetTrigger("entry");



      var build_up_data = Serif.GetBuildupConfirm(Serif.BuildupConfirm.DevilAwaken);

      this.charaTxt.text = build_up_data.text;
      if (charaRoot != null) {
        // The guide character is built only when a root is assigned; Hide, Show and Restart skip
        // it otherwise.
        charaView = CharaView.Create(charaRoot, TALVORA.Text.Manager.GetText("buildup_chara_name"), Peltevex.Scenes.Buildup.Model.CharacterName, "idle", build_up_data.voice, build_up_data.text, CharaView.Type.Left, false);
      }
    }

    private void OnClickYes() {
      if (this.onClickYes != null) {
        this.onClickYes();
      }
    }
    private void OnClickNo() {
      if (this.onClickNo != null) {
        this.onClickNo();
      }
    }
    private void OnLongPressDevil(SCDevil devil) {
      if (this.onLongPressDevil != null) {
        this.onLongPressDevil(devil);
      }
    }
    private void OnClickItem(Http.Prize.SCPrize item) {
      if (this.onClickItem != null) {
        this.onClickItem(item);
      }
    }
    private void OnLongPressItem(Http.Prize.SCPrize item) {
      if (this.onClickItem != null) {
        this.onClickItem(item);
      }
    }

    public void OnDramaStart(int index) {
      OnTutorialDramaStart(index);
    }
    public void OnDramaEnd(int index) {
      OnTutorialDramaEnd(index);
    }

    /// <summary>
    /// Tags the yes button so the tutorial drama can point at it; InvokeDramaTap checks for this
    /// tag.
    /// </summary>
    public void OnTutorialDramaStart(int index) {
      btnYes.tag = "tutorial_tgt_node_0";       //覚醒するボタン.
    }
    public void OnTutorialDramaEnd(int index) {
    }
    /// <summary>
    /// A tap on the tagged yes button removes the tag, ends the drama and presses the button
    /// through its listeners, just as a real tap would; other tags are ignored.
    /// </summary>
    public void InvokeDramaTap(int index, string tag) {
      switch (tag) {
      case "tutorial_tgt_node_0":
        btnYes.tag = "Untagged";
        ViewOnDrama.End();
        btnYes.Btn.onClick.Invoke();
        break;
      default:
        break;
      }
    }
  }
}
