/*
 * Presents the talk-box lines and the continue question for the game-over flow, as coroutines that
 * Control chains into sequences. Description shows a line and waits for a tap on the full-screen
 * wall button. Question activates the choice buttons and waits until one reports its type, and the
 * Delete methods hide the buttons afterwards. Setup must run first, because Description only
 * writes text when the text box exists. The last tapped type stays readable through ClickBtnType
 * until the next Question.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.Drama;
using TALVORA.uGUI;
using TALVORA.Text;

namespace Peltevex
{
    namespace Scenes.Battle.GameOver
    {
        public class EventView : MonoBehaviour
        {
            public enum BtnType
            {
                None    = 0,
                Cancel  ,
                Ok      ,
            }

            /// <summary>
            /// One choice button as set up in the inspector. type_ is what a tap on it reports, so
            /// the order of selectBtns_ decides which Question string each type receives.
            /// </summary>
            [Serializable]
            private class SelectBtn
            {
                public BtnType type_ = BtnType.None;

                public GameObject root_ = null;

                public Animator animator_ = null;

                public Button btn_ = null;

                // テキスト選択肢用
                public Text txtDesign_ = null;

                public TextWithRawImage txtButton_ = null;
            }

            /// <summary>
            /// Passed to the drama text box both when it is created and for each line.
            /// </summary>
            public const float TextDispTime = 1.0f;

            public const float TextWaitTime = 0.5f;

            [SerializeField]
            private Transform dramaRoot_;

            [SerializeField]
            private Button btnWall_;

            [SerializeField]
            private SelectBtn[] selectBtns_;

            private Peltevex.Game.Drama.DramaTextBox  dramaTextBox_;

            /// <summary>
            /// None while a question is open; the tapped button's handler sets it, and it keeps
            /// that value until the next Question.
            /// </summary>
            private BtnType clickBtnType_;



            /// <summary>
            /// Set by the wall button listener added in Awake. Description clears it on entry and
            /// after each tap, so one tap counts for one line only.
            /// </summary>
            private bool isWallClick_;

            private bool isShowDesc_ = false;

            public BtnType ClickBtnType
            {
                get
                {
                    return clickBtnType_;
                }
            }

            /// <summary>
            /// Without this call, Description shows no text and plays no voice but still waits for
            /// a tap.
            /// </summary>
            public void Setup()
            {
                dramaTextBox_ = Peltevex.Game.Drama.DramaTextBox.Create(
                    string.Empty,
                    false,
                    dramaRoot_,
                    -1,
                    string.Empty,
                    false,
                    TextDispTime,
                    "drama"
                );

                dramaTextBox_.Show(true);
            }

            /// <summary>
            /// The text is looked up with the master prefix, while the voice plays the bare key
            /// after any playing voice is stopped. The wall button is shown before the wait, and
            /// the coroutine ends on the first tap; for example, key go_entry_000 shows the text
            /// master_go_entry_000.
            /// </summary>
            public IEnumerator Description(string txtKey, string name = "")
            {
                isWallClick_ = false;

                btnWall_.gameObject.SetActive(true);

                if (dramaTextBox_ != null)
                {
                    dramaTextBox_.Clear();
                    dramaTextBox_.ChangeText(TALVORA.Text.Manager.GetText(Const.GetMasterText(txtKey)), false, 1, name, TextDispTime);
                    var gm = Scenes.Battle.BattleCommon.Singleton<GameManager>.Instance;
                    gm.Sound.Vo.Stop();
                    gm.Sound.Vo.Play(txtKey);
                }

                if (isShowDesc_ == false)
                {
                    isShowDesc_ = true;
                }

                while (isWallClick_ == false)
                {
                    yield return null;
                }

                isWallClick_ = false;
            }

            /// <summary>
            /// 説明（全部）終わりてNextArrowはやーい
            /// </summary>
            /// <returns></returns>
            public IEnumerator EndNextArrow()
            {
                // Waits one frame, then hides the text box's next arrow after the last line.
                yield return null;
                if (dramaTextBox_ != null)
                {
                    dramaTextBox_.ShowNextArrow(false);
                }
            }
            /// <summary>
            /// 説明（全部）終わる
            /// </summary>
            /// <returns></returns>
            public IEnumerator EndDescription()
            {
                // After one frame the wall button is hidden, so taps during the following question
                // no longer set isWallClick_.
                yield return null;

                btnWall_.gameObject.SetActive(false);

                isShowDesc_ = false;
            }


            /// <summary>
            /// クエスチョン（つづけるかどうか？）
            /// </summary>
            /// <param name="str">選択肢のテキスト</param>
            /// <param name="onClick">OK/Cancelのどちらが選ばれたかのコールバック</param>
            /// <returns></returns>
            public IEnumerator Question(string[] str, System.Action<BtnType> onClick = null)
            {
                // Resetting first makes the wait below last until a new tap. A button whose type_
                // is None would never end it, since only a type other than None does. onClick, if
                // given, runs after clickBtnType_ is set.
                clickBtnType_ = BtnType.None;
                DoQuestion(str, (type) =>
                {
                    clickBtnType_ = type;

                    if (onClick != null)
                    {
                        onClick(type);
                    }
                });

                while (clickBtnType_ == BtnType.None)
                {
                    yield return null;
                }
            }

            /// <summary>
            /// Strings beyond the number of buttons are dropped. Each call replaces the click
            /// handlers added by earlier calls on the same
            /// buttons.
            /// </summary>
            public void DoQuestion(string[] str, System.Action<BtnType> onClick)
            {
                for (var index = 0; index < str.Length; ++index)
                {
                    if (index >= selectBtns_.Length)
                    {
                        break;
                    }

                    var selectBtn = selectBtns_[index];
                    selectBtn.root_.SetActive(true);
                    TALVORA.uGUI.TextManager.SetTextRaw(selectBtn.txtButton_ , str[index] );
                    selectBtn.txtDesign_.text = TALVORA.Text.Manager.GetText(Const.TextKeyQuetionDeco);
                    selectBtn.animator_.SetTrigger(Const.AnimationEntry);

                    selectBtn.btn_.onClick.RemoveAllListeners();
                    selectBtn.btn_.onClick.AddListener(() =>
                    {
                        // selectBtn is declared inside the loop, so each handler reports its own
                        // button's type.
                        onClick(selectBtn.type_);
                    });
                }
            }

            /// <summary>
            /// Hides every button whose type_ differs from the last tap; after a Cancel, only the
            /// Cancel button stays visible until DeleteAllQuestions.
            /// </summary>
            public void DeleteUnselectedQuetions()
            {
                foreach (var selectbtn in selectBtns_)
                {
                    // クリックしてない方をガンガン消していくStyle
                    if (clickBtnType_ != selectbtn.type_)
                    {
                        selectbtn.root_.SetActive(false);
                    }
                }
            }

            public void DeleteAllQuestions()
            {
                foreach (var selectbtn in selectBtns_)
                {
                    selectbtn.root_.SetActive(false);
                }
            }

            private void OnSelectBtnClick(BtnType type)
            {

            }

            /// <summary>
            /// Buttons start hidden and appear only through DoQuestion.
            /// </summary>
            private void Awake()
            {
                btnWall_.onClick.AddListener(() =>
                {
                    isWallClick_ = true;
                });

                foreach (var selectbtn in selectBtns_)
                {
                    selectbtn.root_.SetActive(false);
                }
            }
        }
    }
}
