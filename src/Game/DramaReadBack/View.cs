/*
 * Shows the drama read-back screen: a header image and title from ViewParam, and a reusable scroll
 * list with one ItemView per SCDramaReadBack entry. Create loads the prefab and runs Setup, and
 * Refresh runs the same Setup with new data. Setup hands the count and focus index to ReuseScroll,
 * which calls _setup to bind each row. Each row's click is forwarded through onDrama with its
 * index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Http.Drama;
using Peltevex.Sys;

/*
    * @file   Scripts/Game/DramaReadBack/View.cs
    * @brief  ドラマ回想
    * @note
    * @time   2019/02/15
*/
namespace Peltevex
{
    namespace Game
    {
        namespace DramaReadBack
        {
            //! ドラマ回想UI
            public class View : MonoBehaviour
            {
                /// <summary>
                /// Optional; when it is null, no image, title or category text is applied.
                /// </summary>
                public class ViewParam
                {
                    public string img;
                    public ImageDispType imageDispType;
                    public string title;
                    public string itemTextCategory;
                }

                /// <summary>
                /// Picks which of the three RawImages receives the header image.
                /// </summary>
                public enum ImageDispType
                {
                    Normal,
                    Chara,
                    Event
                }

                /// イベント通知
                public Action<SCDramaReadBack, int> onDrama;

                [SerializeField]
                private Animator anim;
                [SerializeField]
                private Text txtTitle;
                [SerializeField]
                private RawImage rimg;
                [SerializeField]
                private RawImage rimgChara;
                [SerializeField]
                private RawImage rimgEvent;
                [SerializeField]
                private TALVORA.uGUI.ReuseScroll rscr;
                [SerializeField]
                private GameObject bgWall;

                /// <summary>
                /// Kept so _setup can index rows after Setup returns; each Refresh replaces it.
                /// </summary>
                private SCDramaReadBack[] _dramas;
                private ViewParam _param;

                //! 生成
                /// @param[in] dramas  回想データ
                /// @param[in] focusIndex 「最新のドラマを再生する」から渡されたdramaのインデックス
                /// @param[in] param  画像とタイトルと原作カテゴリ
                public static View Create(SCDramaReadBack[] dramas, int focusIndex, ViewParam param, string group)
                {
                    // The group name is passed to the UI manager along with the prefab path.
                    var view = Sys.UI.Manager.Create<View>("Prefabs/DramaReadBack/read_back_list_ui", group: group);
                    view.Setup(dramas, focusIndex, param);

                    return view;
                }

                //! リフレッシュ
                public void Refresh(SCDramaReadBack[] dramas, int focusIndex, ViewParam param)
                {
                    // Runs the same Setup as Create, so the list is cleared and rebound with the
                    // new data.
                    Setup(dramas, focusIndex, param);
                }

                //! BGWALL_JPのオンオフ
                /// @param[in] enable BGWALL_JPのオンオフ
                public void EnableBGWall(bool enable)
                {
                    if (bgWall != null)
                    {
                        bgWall.SetActive(enable);
                    }
                }

                //! スクロール座標の取得
                public float GetScrollPosition(float default_value)
                {
                    // Returns the vertical normalized position, where ScrollRect uses 1 for the
                    // top and 0 for the bottom. default_value is returned only when the scroll
                    // object has no ScrollRect.
                    ScrollRect scr = rscr.GetComponent<ScrollRect>();

                    if (scr != null)
                    {
                        return scr.normalizedPosition.y;
                    }
                    return default_value;
                }

                //! スクロール座標を設定
                /// @param[in] pos_y y座標
                private void SetScrollPosition(float pos_y)
                {
                    ScrollRect scr = rscr.GetComponent<ScrollRect>();
                    if (scr != null)
                    {
                        // Only y changes; the current x is kept.
                        Vector2 pos = scr.normalizedPosition;
                        pos.y = pos_y;
                        scr.normalizedPosition = pos;
                    }
                }

                //! 生成
                /// @param[in] dramas  回想データ
                /// @param[in] param  画像と文字のパラメーター
                /// @param[in] focusIndex 「最新のドラマを再生する」から渡されたdramaのインデックス
                private void Setup(SCDramaReadBack[] dramas, int focusIndex, ViewParam param)
                {
                    _dramas = dramas;
                    _param = param;

                    if (_param != null)
                    {
                        // Only the RawImage chosen by imageDispType is loaded; the other two are
                        // left unchanged.
                        switch (_param.imageDispType)
                        {
                            case ImageDispType.Normal:
                                Common.UI.ImageLoader.Request(rimg, _param.img);
                                break;

                            case ImageDispType.Chara:
                                Common.UI.ImageLoader.Request(rimgChara, _param.img);
                                break;

                            case ImageDispType.Event:
                                Common.UI.ImageLoader.Request(rimgEvent, _param.img);
                                break;
                        }

                        if (txtTitle != null)
                        {
                            txtTitle.text = _param.title;
                        }
                    }

                    // A negative focus index falls back to GetFocusIndex, which gives 0, the first
                    // row.
                    if (focusIndex < 0) { focusIndex = GetFocusIndex(); }
                    rscr.Clear();
                    // The same _setup handles rows both when first created and when updated, so a
                    // row's content depends only on its index.
                    rscr.onStartItem = _setup;
                    rscr.onUpdateItem = _setup;
                    // dramas must not be null, because its length sets the row count.
                    rscr.Setup(_dramas.Length, focusIndex);

                    anim.SetTrigger("entry");
                }

                private void _setup(int idx, GameObject go)
                {
                    // Indexes at or beyond the data length are ignored, leaving the row as it was.
                    if (idx >= _dramas.Length) { return; }
                    ItemView item = go.GetComponent<ItemView>();
                    // Setup allows a null param, and then no category is passed.
                    item.Setup(_dramas[idx], _param != null ? _param.itemTextCategory : null);
                    // idx is captured per binding, so a click reports the index the row was last
                    // bound to.
                    item.onDrama = (drama) =>
                    {
                        if (onDrama != null)
                        {
                            onDrama(drama, idx);
                        }
                    };
                }

                /// <summary>
                /// Always gives 0.
                /// </summary>
                private int GetFocusIndex()
                {
                    return 0;
                }
            }
        }
    }
}
