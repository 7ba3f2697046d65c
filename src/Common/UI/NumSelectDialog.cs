/*
 * Runs a quantity picker that reports a count from 1 to max_num, or 0 when cancelled. Create
 * builds the prefab, and Setup mounts the back key, wires the slider, the increment and decrement
 * buttons and the decide and close buttons, then plays the entry animation. The slider and the
 * buttons both write stock_value, and is_no_change keeps the slider callback from overwriting a
 * value a button has just set. Close only starts the out animation. The animation event later
 * passes stock_value to the callback and destroys the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Text;
using TALVORA.Scene;
using Peltevex.Common.Animation;
using Peltevex.Sys.UI;
using Peltevex.Sound;
using Peltevex.Game.PlayerInfo;
using Peltevex.Sys.Sound;

namespace Peltevex.Common.UI
{
    /// <summary>
    /// 個数選択ダイアログ
    /// </summary>
    public class NumSelectDialog
        : MonoBehaviour
        , IBackKey
    {
        /// <summary>
        /// メッセージ本文
        /// </summary>
        [SerializeField]
        private TextWithRawImage txtMsg = null;

        [SerializeField]
        private Wall wall = null;
        
        [SerializeField]
        private Animator anim = null;

        /// <summary>
        /// Setup makes its event report stock_value and destroy the dialog; Close relies on this
        /// after triggering out.
        /// </summary>
        [SerializeField]
        private EventReceiver animEvent = null;

        /// <summary>
        /// 表示選択用最大数字
        /// </summary>
        [SerializeField]
        private Text txtMax = null;

        [SerializeField]
        private Transform trs_btn_ok = null;

        [SerializeField]
        private Transform trs_btn_ng = null;

        /// <summary>
        /// ボタン押下コールバック
        /// </summary>
        public Action onClickWall;

        /// <summary>
        /// 値変更用スライドバー
        /// </summary>
        [SerializeField]
        private Slider slider = null;

        /// <summary>
        /// 値増加ボタン
        /// </summary>
        [SerializeField]
        private Button btn_inc = null;

        /// <summary>
        /// 値減少ボタン
        /// </summary>
        [SerializeField]
        private Button btn_dec = null;

        /// <summary>
        /// 実数テキスト
        /// </summary>
        [SerializeField]
        private Text txtValue = null;

        /// <summary>
        /// Current count; Setup starts it at 1, cancel sets it to 0, and it is what the closed
        /// callback receives.
        /// </summary>
        private int stock_value = 0;

        private int max_num = 0;

        /// <summary>
        /// 値変更なしフラグ
        /// </summary>
        private bool is_no_change = false;

        /// <summary>
        /// ダイアログ生成
        /// </summary>
        public static NumSelectDialog Create(int max_num, ResourceType res_type, string msg, Action<int> closed, string group)
        {
            NumSelectDialog dialog = Sys.UI.Manager.Create<NumSelectDialog>("Prefabs/ItemList/item_quantity_select_dialog", group: group, layer: Layer.System);
            dialog.Setup(max_num, res_type, msg, closed);
            return dialog;
        }

        /// <summary>
        /// ダイアログメッセージ設定
        /// </summary>
        public void SetMessage(string msg)
        {
            // A null message leaves the current text unchanged.
            if (txtMsg != null && msg != null)
            {
                TextManager.SetTextRaw(txtMsg, msg);
            }
        }

        public void OnBackKey()
        {
            Close(true);
        }

        /// <summary>
        /// セットアップ処理
        /// </summary>
        private void Setup(int max_num, ResourceType res_type, string msg, Action<int> closed)
        {
            //バックキーの管理に登録します.
            BackKey.Mount(this);

            // リソースバーをセットします.
            if (res_type != ResourceType.None)
            {
                ResourceView.CreateDialog(res_type, this.transform, layer: Layer.Overlay);
            }

            SetMessage(msg);

            this.max_num = max_num;
            txtMax.text = max_num.ToString();
            // The count starts at 1, but the slider is not set here, so it keeps its prefab value
            // until a button or drag moves it.
            stock_value = 1;
            txtValue.text = stock_value.ToString();

            // Drags map the 0 to 1 ratio to a count in ChangeValue.
            slider.onValueChanged.AddListener((value) => {
                ChangeValue(value);
            });

            wall.onClick = () => {
                if (onClickWall != null)
                {
                    onClickWall.Invoke();
                }
            };

            // Passes whatever Close left in stock_value, which is 0 after a cancel, then destroys
            // the dialog.
            animEvent.onEvent = (i) => {
                if (closed != null)
                {
                    closed(stock_value);
                }

                Destroy(this.gameObject);
            };

            btn_inc.onClick.AddListener(() => {
                if (stock_value < max_num)
                {
                    // The flag brackets the slider assignment, so the onValueChanged call it
                    // triggers keeps this count instead of recomputing it; with max_num 5, going
                    // from 2 to 3 sets the slider to 2/4 = 0.5.
                    is_no_change = true;
                    stock_value++;
                    slider.value = (float)(stock_value - 1) / (float)(max_num - 1);
                    // Cleared here as well, because the callback does not run when the assigned
                    // value equals the current one.
                    is_no_change = false;
                    txtValue.text = stock_value.ToString();
                }
            });

            btn_dec.onClick.AddListener(() => {
                if (stock_value > 1)
                {
                    // Mirrors the increment branch; the lower bound is 1, not 0.
                    is_no_change = true;
                    stock_value--;
                    slider.value = (float)(stock_value - 1) / (float)(max_num - 1);
                    is_no_change = false;
                    txtValue.text = stock_value.ToString();
                }
            });

            // 購入ボタンを追加します.
            ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Yellow, TALVORA.Text.Manager.GetText("game_btn_decide"), () => { Close(false); }, trs_btn_ok, null, SE.Cue.DecideNormal);

            // キャンセルボタンを追加します.
            ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Blue, TALVORA.Text.Manager.GetText("game_close"), () => { Close(true); }, trs_btn_ng, null, SE.Cue.DecideNormal);

            //「entry」を実行する
            anim.SetTrigger("entry");
        }

        /// <summary>
        /// スライド変更値から整数値変更変更
        /// </summary>
        /// <param name="value">0.0～1.0の比率数値</param>
        private void ChangeValue(float value)
        {
            // Consumes the flag raised by a button handler and keeps the count that handler
            // already set.
            if (is_no_change == true)
            {
                is_no_change = false;
            }
            else 
            { 
                // Takes the ceiling of (max_num-1) times the ratio; with max_num 5 and ratio 0.3
                // this gives ceil(1.2) = 2, and ratio 0 gives 0, which the next check raises to 1.
                stock_value = Mathf.CeilToInt((max_num-1) * value);

                if (stock_value < 1)
                {
                    stock_value = 1;
                }
 
                //目盛り値に合わせる
                if (value == 1f)
                {
                    // (max_num-1) alone never reaches max_num, so a full slider is mapped to it
                    // here; with max 5, ratio 1 gives 4 and then 5.
                    stock_value = max_num;
                }
            }
            txtValue.text = stock_value.ToString();
        }

        /// <summary>
        /// キャンセル処理
        /// </summary>
        void Close(bool is_reset)
        {
            // Cancel paths zero the count, so the closed callback receives 0.
            if (is_reset == true) {
                stock_value = 0;
            }
            //「out」を実行する
            anim.SetTrigger("out");
            // The back key is released at once, while the dialog stays until the out animation's
            // event destroys it.
            BackKey.Unmount(this);
            Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
        }
    }
}
