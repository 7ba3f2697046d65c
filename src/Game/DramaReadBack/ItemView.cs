/*
 * Displays one entry of the drama read-back list: its title, its category text, a lock overlay for
 * entries not yet open, and a button tinted by the entry's category. Setup is meant to run each
 * time the scroll list rebinds this item, and the button reports the bound entry through onDrama.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Drama;

/*
    * @file   Scripts/Game/DramaReadBack/ItemView.cs
    * @brief  ドラマ回想：アイテムView
    * @note
    * @time   2019/02/19
*/
namespace Peltevex
{
    namespace Game
    {
        namespace DramaReadBack
        {
            public class ItemView : MonoBehaviour
            {

                /// <summary>
                /// Values are compared as integers with each entry's ctgr field to pick a button
                /// colour.
                /// </summary>
                public enum Category
                {
                    NONE = 0,
                    STORY_MAIN = 1,
                    STORY_SUB = 2,
                    STORY_CHARA = 3,
                    STORY_EVENT = 4,
                    SP_MAGATAMA = 5,
                    SP_AWAKEN = 6,
                    SP_SECRET = 7,
                    SP_HERO = 8,
                    TOWER = 9,
                    DRAMA = 10,
                    LEVELING = 11,
                    ECLIPSE = 12,
                    EVENT_DRAMA_OP_ED = 13,
                    EVENT_DRAMA = 14,
                    STORY_CHARA_DRAMA = 15,
                    DUMMY_16 = 16,
                    DUMMY_17 = 17,
                    DUMMY_18 = 18,
                    DUMMY_19 = 19,
                    DUMMY_20 = 20,
                }

                /// イベント通知
                public Action<SCDramaReadBack> onDrama;

                [SerializeField]
                private Animator anim;
                [SerializeField]
                private Text txtTitle;
                [SerializeField]
                private Text txtCategory;
                [SerializeField]
                private Transform trsLock;
                [SerializeField]
                private Button btn;
                [SerializeField]
                private Image btn_img;

                /// <summary>
                /// Pairs set in the Inspector. The first pair whose category matches the entry's
                /// ctgr sets the colour; with no match, the colour is left as it was.
                /// </summary>
                [Serializable]
                public  class CategoryData
                {
                    public Category category;
                    public Color    color;
                }
                [SerializeField]
                private CategoryData[]  categories;

                //! 設定
                /// アイテム表示を再生成した時に呼び出されることを想定。
                public void Setup(SCDramaReadBack drama, string textCategory)
                {
                    // A null entry leaves the item as it was, without rebinding the button.
                    if (drama == null) { return; }

                    if (txtTitle != null) { txtTitle.text = drama.name; }
                    if (txtCategory != null) { txtCategory.text = textCategory; }
                    // The lock is shown when is_opn is false.
                    if (trsLock != null) { trsLock.gameObject.SetActive(!drama.is_opn); }
                    if (btn_img != null && categories != null)
                    {
                        var item = Array.Find<CategoryData>(categories, T => (int)T.category == drama.ctgr);
                        if (item != null) { btn_img.color = item.color; }
                    }
                    // Removing old listeners first keeps one handler per rebind, so a reused item
                    // reports only its current entry.
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(() =>
                    {
                        // onDrama is read at click time, so it may be assigned after Setup, as
                        // View does.
                        if (onDrama != null)
                        {
                            onDrama(drama);
                        }
                    });

                    // The entry animation replays on every rebind.
                    anim.SetTrigger("entry");
                }
            }
        }
    }
}
