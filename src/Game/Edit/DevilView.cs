/*
 * Displays one devil slot on the party edit page. Create loads the slot prefab, and Setup fills it
 * with the devil's level, name, icon, rarity and illustration, or switches it to an empty
 * placeholder when the devil is null. Each Setup rewires the tap and long-press handlers of the
 * slot's LongPressEvent, which forward the slot position and devil to onClick and onLongPress. End
 * and Restart only fire the "out" and "entry" animator triggers, and they skip objects that are
 * inactive in the hierarchy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using TALVORA.uGUI;

namespace Peltevex.Game.Edit
{
    public class DevilView : MonoBehaviour
    {
        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public Action<int, SCDevil> onClick;
        /// <summary>
        /// Receives only the devil captured by the latest Setup; for an empty slot Setup clears
        /// evt.isLongPressView, but the listener stays registered.
        /// </summary>
        public Action<SCDevil> onLongPress;

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public Transform TutorialNode => trsTutorialNode;

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public static DevilView Create(Transform root)
        {
            // The slot shows no data until Setup is called.
            DevilView view = Manager.Create<DevilView>("Prefabs/Edit/edit_devil", root, "edit");
            return view;
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void Setup(SCDevil devil, int pos, bool isGd)
        {
            // Listeners are cleared first because Setup runs again on every party refresh;
            // otherwise each refresh would stack another closure, and one tap would fire the
            // callbacks several times with stale positions.
            evt.onClick.RemoveAllListeners();
            evt.onClick.AddListener(() =>
            {
                if (onClick != null)
                    onClick(pos, devil);
            });

            evt.onLongPress.RemoveAllListeners();          
            evt.onLongPress.AddListener(() =>
            {
                if (onLongPress != null)
                    onLongPress(devil);
            });
            // The entry animation replays on every Setup, including refreshes of a slot that is
            // already visible.
            anim.SetTrigger("entry");
            if (devil != null)
            {
                goInfo.SetActive(true);
                txtLv.text = devil.lv.ToString();
                // The level color depends on both level and rarity, and the "Lv" label copies it
                // so the two always match.
                txtLv.color = Model.GetLevelColor(devil.lv, devil.rarity);
                txtLvLabel.color = txtLv.color;
                // If no master record is found for the id, the name and icon keep whatever the
                // previous Setup left, and the illustration view is given the null record.
                SCBD bd = Context.FindDevil(devil.id);
                if (bd != null)
                {
                    txtName.text = bd.name;
                    ImageLoader.Request(rimg, Static.GetImageFilePath(Static.Icon.DevilMedium, bd.img));
                }
                ilstView.Setup(bd);
                goEmpty.SetActive(false);
                // The rarity view is created on the first filled Setup and reused afterwards;
                // empty slots hide it rather than destroy it.
                if (rarityView == null)
                    rarityView = RarityView.Create(devil.rarity, devil.is_awk, trsRarityRoot);
                else
                {
                    rarityView.gameObject.SetActive(true);
                    rarityView.Setup(devil.rarity, devil.is_awk);
                }
            }
            else
            {
                // For an empty slot, the icon is reset to the dummy texture so the previous
                // devil's image does not linger.
                evt.isLongPressView = false;
                goEmpty.SetActive(true);
                goInfo.SetActive(false);
                if (rarityView != null)
                    rarityView.gameObject.SetActive(false);
                rimg.texture = texDummy;
            }
            // The lock overlay follows isGd whether or not the slot holds a devil.
            goLock.SetActive(isGd);
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void End()
        {
            // ItemView calls End and Restart on every slot, so inactive slots are skipped here
            // instead of receiving triggers.
            if (!gameObject.activeInHierarchy)
                return;
            anim.SetTrigger("out");
        }

        // ------------------------------------------------------------
        // public.
        // ------------------------------------------------------------
        public void Restart()
        {
            if (!gameObject.activeInHierarchy)
                return;
            anim.SetTrigger("entry");
        }

        // ------------------------------------------------------------
        // private.
        // ------------------------------------------------------------
        [SerializeField] private LongPressEvent evt;
        [SerializeField] private RawImage rimg;
        [SerializeField] private GameObject goInfo;
        [SerializeField] private Text txtLvLabel;
        [SerializeField] private Text txtLv;
        [SerializeField] private Text txtName;
        [SerializeField] private Texture texDummy;
        [SerializeField] private Animator anim;
        [SerializeField] private GameObject goLock;
        [SerializeField] private GameObject goEmpty;
        [SerializeField] private Transform trsRarityRoot;
        [SerializeField] private Transform trsTutorialNode;
        [SerializeField] private IllustView ilstView;
        /// <summary>
        /// Created at runtime by Setup; null until the first Setup with a non-null devil.
        /// </summary>
        private RarityView rarityView;
    }
}
