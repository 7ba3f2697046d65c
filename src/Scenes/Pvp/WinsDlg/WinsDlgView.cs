/*
 * Shows a PvP win-streak bonus dialog that compares the bonus for the current win count with the
 * bonus for the next win. Create builds the dialog from a prefab on the overlay layer and calls
 * Setup. Setup registers the dialog for back-key handling, wires the OK button to onOk, and fills
 * a title, bonus and description for each of the two columns from Common.Context.pvpWinBonus.
 * GetWinText and GetWinDescText turn a win index into text, and AddText joins the nonzero bonus
 * lines. OnDestroy undoes the back-key registration made in Setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.Scene;
using Peltevex.Sys.UI;
using Peltevex.Http.Pvp;
using Peltevex.Common.UI.Dialog;

namespace Peltevex.Scenes.Pvp.WinsDlg
{
    public class WinsDlgView : Common.UI.Dialog.View, TALVORA.Scene.IBackKey
    {
        /// <summary>
        /// Null is allowed; the button handler set in Setup checks it before calling.
        /// </summary>
        public Action onOk;        // Okボタンクリック

        [SerializeField]
        private Text            txtTitle1;          // 前回のタイトル
        [SerializeField]
        private Text            txtWins1;           // 前回のボーナス
        [SerializeField]
        private Text            txtDesc1;           // 前回の説明欄

        [SerializeField]
        private Text            txtTitle2;          // 今回のタイトル
        [SerializeField]
        private Text            txtWins2;           // 今回のボーナス
        [SerializeField]
        private Text            txtDesc2;           // 今回の説明欄


        /// <summary>
        /// 生成
        /// </summary>
        public static WinsDlgView Create( int win )
        {
            // The prefab path, group and layer are fixed; the view must exist before Setup so its
            // serialized Text fields can be filled.
            var view = Sys.UI.Manager.Create<WinsDlgView>( "Prefabs/Pvp/pvp_dialog", null, "pvp_wins_dlg", null, TALVORA.uGUI.Layer.Overlay, true );

            view.Setup( win );

            return view;
        }

        /// <summary>
        /// バックキー処理
        /// </summary>
        public void OnBackKey()
        {
            // The back key closes the dialog directly with code 0.
            Close( 0 );
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup( int win )
        {
            // Paired with the Unmount in OnDestroy; Setup is reached through Create, so dialogs
            // built that way get back-key handling.
            TALVORA.Scene.BackKey.Mount( this );  // バックキー管理を開始

            var button = Common.UI.Dialog.Button.Ok;
            
            // No title or message is passed and no size is forced; the handler ignores the index
            // it receives and forwards every press to onOk.
            Setup
            (
                null,
                null,
                ( i ) =>
                {
                    if ( this.onOk != null )
                    {
                        this.onOk();
                    }
                },
                Common.UI.Dialog.Size.None,
                button
            );

            // Clamps win into [0, Length-1] so the current column always indexes the table. The
            // next column uses win+1, which can equal Length; both text helpers turn that into the
            // max-level text. With 5 entries, win 9 becomes 4, so the next column shows the max
            // text.
            win = Mathf.Clamp( win, 0, Common.Context.pvpWinBonus.Length - 1 );

            if ( this.txtTitle1 != null ) { this.txtTitle1.text = TALVORA.Text.Manager.GetText( "pvp_wins_title"      ); }
            if ( this.txtTitle2 != null ) { this.txtTitle2.text = TALVORA.Text.Manager.GetText( "pvp_wins_title_next" ); }
            if ( this.txtWins1  != null ) { this.txtWins1.text  = GetWinText( win     ); }
            if ( this.txtWins2  != null ) { this.txtWins2.text  = GetWinText( win + 1 ); }
            if ( this.txtDesc1  != null ) { this.txtDesc1.text  = GetWinDescText( win     ); }
            if ( this.txtDesc2  != null ) { this.txtDesc2.text  = GetWinDescText( win + 1 ); }
        }

        /// <summary>
        /// 勝利のテキスト取得
        /// </summary>
        private string GetWinText( int win )
        {
            var bonus = Peltevex.Common.Context.pvpWinBonus;

            // Index 0 counts as no bonus, any other index inside the table gets the numbered text,
            // and anything past the end, the next column after the last level, gets the max text.
            if ( win == 0 )     return TALVORA.Text.Manager.GetText( "pvp_wins_nothing" );
            if ( win < bonus.Length ) return TALVORA.Text.Manager.GetText( "pvp_wins", win );
            return TALVORA.Text.Manager.GetText( "pvp_wins_max" );
        }

        /// <summary>
        /// 勝利のボーナスのdescテキスト取得
        /// </summary>
        private string GetWinDescText( int win )
        {
            var bonus = Common.Context.pvpWinBonus;

            // Setup's clamp keeps win at zero or above, so only the upper bound is checked here.
            if ( win < bonus.Length )
            {
                var b = bonus[ win ];

                // An entry whose three percentages are all zero shows the single no-bonus
                // description instead of an empty string.
                if ( b.hp == 0 && b.dmg == 0 && b.pt == 0 )
                {
                    return TALVORA.Text.Manager.GetText( "pvp_wins_nothing_desc" );
                }
                else
                {
                    // Builds a newline-separated list in hp, dmg, pt order: hp=10, dmg=0, pt=5
                    // gives the hp line, a newline, then the pt line.
                    var text = string.Empty;

                    AddText( ref text, b.hp,  "pvp_wins_desc_hp"  );
                    AddText( ref text, b.dmg, "pvp_wins_desc_dmg" );
                    AddText( ref text, b.pt,  "pvp_wins_desc_pt"  );

                    return text;
                }
            }
            else
            {
                return TALVORA.Text.Manager.GetText( "pvp_wins_max_desc" );
            }
        }

        /// <summary>
        /// テキスト追加
        /// </summary>
        private void AddText( ref string text, int percent, string abText )
        {
            // Zero or negative percentages are skipped, and the separator is added only once text
            // has content, so no leading newline appears.
            if ( percent > 0 )
            {
                if ( !string.IsNullOrEmpty( text ) )
                {
                    text += "\n";
                }

                text += TALVORA.Text.Manager.GetText( abText, percent );
            }
        }

        /// <summary>
        /// 破棄時の処理
        /// </summary>
        private void OnDestroy()
        {
            TALVORA.Scene.BackKey.Unmount( this ); // バックキー管理を終了
        }
    }
}
