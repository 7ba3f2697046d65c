/*
 * Shows a guild member, applicant or removal list in a reusable scroll, passing item clicks and
 * user selection to the owner through the public Action fields. Create loads the prefab and runs
 * Setup, which wires the reject-all and sort buttons, hooks the scroll's item callbacks and then
 * calls Refresh with the first array. Later Refresh calls swap the held array and decide whether
 * the scroll must be rebuilt or only redrawn. The item callbacks index into whichever array is
 * held at that moment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using Peltevex.Http.Guild;

namespace Peltevex.Game.Guild.Member
{
    public class View : Peltevex.Utility.MVC.View
    {
        public Action<ButtonView.Type, int> onClick;
        public Action<int>                  onSelectUser;
        public Action                       onClickRejectAll;
        public Action                       onClickSortFilter;

        #region accessor

        [SerializeField] private TALVORA.uGUI.ReuseScroll reuse;

        [SerializeField] private Animator anim;

        [SerializeField] private Button btnRejectAll;

        [SerializeField] private Text txtEmpty;
        [SerializeField] private Transform trsSortFilterRoot;


        private Peltevex.Game.SortFilter.Button                   btnSortFilter;
        private SCMemberData[] members;

        private Model.Scene scene;

        #endregion accessor

        #region method

        // ビューの作成
        //
        //	@param Scene シーン
        //	@param SCMemberData[] ユーザデータ一覧
        //
        public static View Create(Model.Scene scene, SCMemberData[] members, string sortName, int memberMax)
        {
            var view = Manager.Create<View>("Prefabs/Guild/Member/guild_member_ui", null, "guild_member");
            view.Setup(scene, members, sortName, memberMax);
            return view;
        }

        // アイテム表示開始
        //
        //	@param int 何個目か
        //	@param GameObject アイテムのGameObject
        //
        public void OnStartItem(int idx, GameObject go)
        {
            // The scroll can ask for more slots than a newer, shorter array holds, so out-of-range
            // indexes and null entries are skipped.
            if (members.Length <= idx || members[idx] == null)
            {
                return;
            }

            var item_view = go.GetComponent<ItemView>();
            // アイテムセットアップ
            item_view.StartItem(members[idx], scene);
            // The lambda reads members[idx] at click time, not at bind time, so it reports the
            // user in that slot of the array held when the click happens.
            item_view.onClick = type => onClick(type, members[idx].user_id);
            item_view.onSelectUser = userId => onSelectUser(userId);
        }

        // アイテム表示時
        //
        //	@param int 何個目か
        //	@param GameObject アイテムのGameObject
        //
        public void OnUpdateItem(int idx, GameObject go)
        {
            if (members.Length <= idx || members[idx] == null)
            {
                return;
            }

            var item_view = go.GetComponent<ItemView>();
            // アイテムリフレッシュ
            item_view.RefreshItem(members[idx], scene);
            item_view.onClick = type => onClick(type, members[idx].user_id);
            item_view.onSelectUser = userId => onSelectUser(userId);
        }

        // リフレッシュ処理
        //
        //	@param SCMemberData[] ユーザデータ一覧
        //
        public void Refresh(SCMemberData[] members)
        {
            // Empty-list text is set only for the Applicant and Remove scenes, so in any other
            // scene an empty list leaves txtEmpty unchanged. For applicants, an empty list also
            // strips the reject-all button's listeners and disables it.
            if (members == null || members.Length <= 0)
            {
                // エラー文言
                if (scene == Model.Scene.Applicant) 
                {
                    txtEmpty.text = TALVORA.Text.Manager.GetText("guild_applicant_empty_msg");
                    btnRejectAll.onClick.RemoveAllListeners();
                    btnRejectAll.interactable = false;
                }
                else if (scene == Model.Scene.Remove)
                {
                    txtEmpty.text = TALVORA.Text.Manager.GetText("guild_remove_empty_msg");
                }
            }
            else
            {
                txtEmpty.text = string.Empty;
            }

            // before_num holds the previous count so the scroll is cleared and set up again only
            // when the count changes; e.g. going from 5 to 4 entries rebuilds 4 slots, while 5 to
            // 5 only refreshes the existing items.
            int before_num = 0;
            if (this.members != null)
            {
                before_num = this.members.Length;
            }

            this.members = members;
            if (members == null || members.Length <= 0)
            {
                reuse.Clear();
            }
            else if (members.Length != before_num)
            {
                reuse.Clear();
                reuse.Setup(members.Length);
            }
            else
            {
                reuse.Refresh();
            }
        }

        public void ChangeSortButton(string sortName, int num, int max, Model.Scene scene)
        {
            btnSortFilter.ChangeSort(sortName);

            // Applicants show a bare count; other scenes show the count against max through the
            // "game_num_slash_max" text.
            if (scene == Model.Scene.Applicant)
            {
                btnSortFilter.SetNum(num.ToString());
            }
            else
            {
                btnSortFilter.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max", num, max));
            }
        }

        // セットアップ
        //
        //	@param Scene シーン
        //	@param SCMemberData[] ユーザデータ一覧
        //
        private void Setup(Model.Scene scene, SCMemberData[] members, string sortName, int memberMax)
        {
            // scene must be set before the Refresh call below, which reads it to pick the empty
            // message.
            this.scene = scene;

            int num = 0;

            // Reject-all gets a listener only in the Applicant scene; in every other scene the
            // button is hidden.
            if (scene == Model.Scene.Applicant)
            {
                btnRejectAll.onClick.AddListener(() => 
                {
                    onClickRejectAll();
                });
            }
            else
            {
                btnRejectAll.gameObject.SetActive(false);
            }

            btnSortFilter = Peltevex.Game.SortFilter.Button.Create(trsSortFilterRoot, sortName, true);

            if(members != null)
            {
                num = members.Length;
            }

            ChangeSortButton(sortName, num, memberMax, scene);

            // The null check lets the sort button be clicked before any owner has assigned
            // onClickSortFilter.
            btnSortFilter.onClickFilter = () =>
            {
                if(onClickSortFilter != null)
                {
                    onClickSortFilter();
                }
            };

            // These are assigned before Refresh so the scroll's Setup can already call them for
            // the first items.
            reuse.onStartItem  = OnStartItem;
            reuse.onUpdateItem = OnUpdateItem;

            Refresh(members);

            anim.SetTrigger("entry");
        }

        #endregion method
    }
}
