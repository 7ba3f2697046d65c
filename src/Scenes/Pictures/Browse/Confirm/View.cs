/*
 * Builds the browse confirm UI from a prefab in the browse_confirm group. It adds an exec button
 * labelled with the ticket cost for the devil's arc, and a devil icon whose tap and long press
 * both go to onDevil. The exec button reports the devil id through onExec. Both actions are
 * null-checked, so the controller can clear them safely between uses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using TALVORA.Text;
using Peltevex.Common.UI;
using Peltevex.Sound;
using Peltevex.Utility;
using Peltevex.Http.Devil;
using TALVORA.uGUI;
using static Peltevex.Common.SE;
using Peltevex.Game.Devil;
using Peltevex.Sys.UI;
using Peltevex.Utility.MVC;
using Peltevex.Game.PlayerInfo;


namespace Peltevex.Scenes.Pictures.Browse.Confirm
{
    public class View : Utility.MVC.View
    {
        public new static View Create(SCDevil devil)
        {
            View view = Sys.UI.Manager.Create<View>("Prefabs/Pictures/Browse/browse_confirm_ui", null, "browse_confirm", null, TALVORA.uGUI.Layer.UI, true);
            view.Setup(devil);

            return view;
        }

        public Action<int> onExec;

        public Action<SCDevil> onDevil;

        [SerializeField]
        Animator anim;

        [SerializeField]
        Transform trs_resorce_root;

        [SerializeField]
        Transform trs_devil_icon_root;

        [SerializeField]
        Transform trs_btn;

        public Transform GetTransformResorceRoot()
        {
            return trs_resorce_root;
        }

        private void Setup(SCDevil devil)
        {

            //召喚ボタン
            ButtonResource.Create(
                //テキスト
                TALVORA.Text.Manager.GetText("pictures_browse_confirm_exec"),
                //説明テキスト
                TALVORA.Text.Manager.GetText("pictures_ticket", GetCost(Peltevex.Common.Context.FindDevil(devil.id), devil.arc)),
                //テキストの色
                ButtonResource.TextColor.Ticket,
                //ボタンが押されたら呼ばれる
                () =>
                {
                    // The devil id is captured in Setup, so the button always reports the devil
                    // the view was created for.
                    if (onExec != null) onExec(devil.id);
                },
                //プレハブを指定
                null,
                trs_btn,
                //uGUI
                "browse_confirm",
                ButtonResource.Size.Small,
                //SE設定
                Cue.DecideNormal
            );

            //悪魔アイコン
            IconSBtnView view = IconSBtnView.Create(devil, this.trs_devil_icon_root);
            view.onClick = (SCDevil dvl) =>
            {
                if (onDevil != null) onDevil(dvl);
            };
            //長押し時の処理
            view.onLongPress = (SCDevil dvl) =>
            {
                // A long press does the same as a tap here, and both go through onDevil.
                if (onDevil != null) onDevil(dvl);
            };

            //アニメ開始
            anim.SetTrigger("entry");
        }

        //SCBDの中には対象のアークのものだけ入っている...ハズ
        private int GetCost(SCBD dbd, int type)
        {
            //アーク取得情報があるなら
            if (dbd.arches != null)
            {
                // Returns the price of the first arc entry whose type matches; for example, with
                // entries of types 1 and 2 and type 2 requested, the second entry's price is
                // returned. A null arches array or no match gives 0.
                for (int i = 0; i < dbd.arches.Length; i++)
                {
                    if (dbd.arches[i].type == type)
                        return dbd.arches[i].price;
                }
            }

            return 0;
        }
    }
}
