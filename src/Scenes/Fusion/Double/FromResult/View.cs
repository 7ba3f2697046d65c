/*
 * Lists fusion results in a reuse scroll at three results per row, alongside a sort/filter button,
 * the player's exp bar and a magnetite resource view. Setup stores the result array, wires the
 * scroll callbacks and sizes the list. OnStartItem and OnUpdateItem give each LineView the shared
 * array and its start offset. Tapping a result first asks the fusion manager for a limit: a
 * limited result raises onFusionLimit with its message, and otherwise onResultSelect gets the
 * devil id. End and Restart hide and show the info object and destroy and recreate the resource
 * view.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Utility;
using Peltevex.Utility.MVC;
using Peltevex.Sys.UI;
using TALVORA;
using TALVORA.Common;
using TALVORA.Common.Json;
using TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Http;
using Peltevex.Game.SortFilter;

namespace Peltevex.Scenes.Fusion.Double.FromResult
{
    public class View : Utility.MVC.View
    {
        public Action<int> onResultSelect;
        public Action onClickFilter;
        public Action<SCBD> onLongPressItem;
        public Action<string> onFusionLimit;

        [SerializeField] Animator anim;
        [SerializeField] Transform filterRoot;
        [SerializeField] ReuseScroll rscrV = null;
        [SerializeField] GameObject goEmpty = null;
        [SerializeField] Transform expRoot;
        [SerializeField] AlphaMask viewAlpha;

        Peltevex.Game.SortFilter.Button viewFilter = null;
        Peltevex.Game.PlayerInfo.ResourceView resView = null;

        Peltevex.Game.Fusion.Manager fusionMng;

        /// <summary>
        /// Info message object. End only hides it and Restart shows it again.
        /// </summary>
        GameObject infoObj = null;

        /// <summary>
        /// Results shared by every row; row n shows the entries starting at index n*3.
        /// </summary>
        SCBD[] scbds;

        static public View Create(SCBD[] scbds, int devilMax, string sortName, Peltevex.Game.Fusion.Manager fmng, bool isEnableFilter)
        {
            var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Fusion/Double/FromResult/from_result_list_ui", null, "fusion_double_from_result");
            view.Setup(scbds, devilMax, sortName, fmng, isEnableFilter);
            return view;
        }

        public void End()
        {
            if (infoObj != null)
            {
                infoObj.SetActive(false);
            }
            if (resView != null)
            {
                GameObject.Destroy(resView.gameObject);
                resView = null;
            }

        }

        /// <summary>
        /// Replays the entry animation, reloads the list, applies the sort name, shows the info
        /// object, re-enters the filter button and recreates the resource view that End destroyed.
        /// </summary>
        public void Restart(SCBD[] devils, string sortName, bool ascend)
        {
            anim.SetTrigger("entry");

            RefreshDevils(devils);

            viewFilter.ChangeSort(sortName);

            if (infoObj != null)
            {
                infoObj.SetActive(true);
            }
            if (viewFilter != null)
            {
                viewFilter.OnEntry();
            }
            if (resView == null)
            {
                resView = Peltevex.Game.PlayerInfo.ResourceView.CreateSingle(Peltevex.Game.PlayerInfo.ResourceType.Mag, transform, Layer.Overlay);
            }
        }

        void Setup(SCBD[] scbds, int devilMax, string sortName, Peltevex.Game.Fusion.Manager fmng, bool filter)
        {
            fusionMng = fmng;
            viewFilter = Peltevex.Game.SortFilter.Button.Create(filterRoot, sortName, true);
            viewFilter.onClickFilter = this.OnClickFilter;

            this.scbds = scbds;
            rscrV.onStartItem = this.OnStartItem;
            rscrV.onUpdateItem = this.OnUpdateItem;
            // Row count is the ceiling of length over three: 7 results give (7+2)/3 = 3 rows, and
            // 0 results give 0 rows and show the empty object.
            int cnt = (scbds.Length + 3 - 1) / 3;
            if (cnt == 0) { goEmpty.SetActive(true); }
            else { goEmpty.SetActive(false); }
            rscrV.Setup(cnt, 0);

            // this.scbds already holds this array, so the lengths match and RefreshDevils only
            // refreshes.
            RefreshDevils(scbds);

            ChangeSort(sortName, filter);

            anim.SetTrigger("entry");

            infoObj = InfoView.Create(TALVORA.Text.Manager.GetText("fusion_double_from_result_msg"), "fusion_double_from_result").gameObject;

            resView = Game.PlayerInfo.ResourceView.CreateSingle(Game.PlayerInfo.ResourceType.Mag, transform, Layer.Overlay);

            // The bar shows progress within the current level. With clv_exp 100, nlv_exp 250 and
            // exp 160, it shows 60 of 150.
            var level = fmng.User.lv;
            var value = fmng.User.exp - fmng.User.clv_exp;
            var nextValue = fmng.User.nlv_exp - fmng.User.clv_exp;
            Game.PlayerInfo.ExpView.Create(level, expRoot, value, nextValue);
        }

        /// <summary>
        /// A changed count clears and rebuilds the scroll with a new ceiling row count and empty
        /// state; for example, going from 7 to 8 results rebuilds even though the row count stays
        /// 3. An equal count only swaps the array and refreshes the existing rows.
        /// </summary>
        public void RefreshDevils(SCBD[] scbds)
        {
            if (this.scbds.Length != scbds.Length)
            {
                this.scbds = scbds;
                rscrV.Clear();
                int _cnt = (scbds.Length + 3 - 1) / 3;
                if(_cnt == 0) { goEmpty.SetActive(true); }
                else { goEmpty.SetActive(false); }
                rscrV.Setup(_cnt, 0);
            }
            else
            {
                this.scbds = scbds;
                rscrV.Refresh();
            }
        }

        /// <summary>
        /// The LineView gets the whole array and offset idx*3 rather than its own slice.
        /// </summary>
        public void OnStartItem(int idx, GameObject go)
        {
            var view = go.GetComponent<LineView>();
            view.Setup(this.scbds, idx * 3, this.fusionMng);
            view.onClick = this.OnClickFusion;
            view.onLongPress = OnLongPressItem;
        }

        public void OnUpdateItem(int idx, GameObject go)
        {
            var view = go.GetComponent<LineView>();
            view.Refresh(this.scbds, idx * 3);
            // Re-applies the alpha mask to a recycled row when a mask is assigned.
            if(viewAlpha != null)
            {
                viewAlpha.Apply(view.gameObject);
            }
        }

        /// <summary>
        /// A limited result stops here and reports its message through onFusionLimit; only
        /// unlimited results reach onResultSelect.
        /// </summary>
        void OnClickFusion(SCBD devil, ItemView item)
        {
            var msg = string.Empty;
            if(fusionMng.isLimit(out msg, devil.id))
            {
                if(onFusionLimit != null)
                {
                    onFusionLimit(msg);
                }
                return;
            }
            if (onResultSelect != null)
            {
                onResultSelect(devil.id);
            }
        }
        
        void OnClickFilter()
        {
            if (onClickFilter != null)
            {
                onClickFilter();
            }
        }
        void OnLongPressItem(Peltevex.Http.Devil.SCBD devil)
        {
            if (onLongPressItem != null)
            {
                onLongPressItem(devil);
            }
        }

        /// <summary>
        /// Sets the sort label and whether the filter button shows the filtered state.
        /// </summary>
        public void ChangeSort(string sortName, bool filtered)
        {
            viewFilter.ChangeSort(sortName);
            viewFilter.EnableFilter(filtered);
        }
    }
}
