/*
 * Drives a row of toggle-based tabs described by serialized Data entries and reports the selected
 * index through onChangeTab. Awake adds one listener per toggle. When a toggle turns on at an
 * index other than selectIndex, the listener clears that tab's background and plays a select sound
 * unless this is the first selection. It then updates selectIndex and fires the callback. Most
 * setters ignore indexes outside the tabs array. Locking shows an overlay button that runs a
 * caller action while the toggle itself stops taking input.
 */
using UnityEngine;
using UnityEngine.UI;

//---------------------------------------------------------

namespace Peltevex.Common.UI
{
    public class Tab : MonoBehaviour
    {
        [System.Serializable]
        public class Data
        {
            public Toggle tgl;
            public Image bg;
            public Text txt;
            public GameObject badge;
            public Text txtBadge;
            public Button locked;
            public GameObject checkmark;
        }

        /// <summary>
        /// The names pick the prefab: Create lowercases the name, so Num.Three loads tab_three.
        /// </summary>
        public enum Num
        {
            None = -1,
            Two = 0,
            Three = 1,
            Four = 2,
            Five = 3,
        }
        public System.Action<int> onChangeTab;

        public static Tab Create(Num num, Transform root)
        {
            string prefabName = "Prefabs/Common/UI/tab_" + num.ToString().ToLower();
            Tab tab = Sys.UI.Manager.Create<Tab>(
                prefabName, root, null, null, TALVORA.uGUI.Layer.UI, false);
            return tab;
        }

        [SerializeField] private Data[] tabs;
        /// <summary>
        /// -1 means nothing has been selected yet, which the listener uses to keep the first
        /// selection silent.
        /// </summary>
        private int selectIndex = -1;

        public void SetOn(int idx)
        {
            if (idx < 0 || idx >= tabs.Length) { return; }
            // Setting isOn raises onValueChanged, so the Awake listener updates colors and fires
            // onChangeTab when the index differs from selectIndex.
            tabs[idx].tgl.isOn = true;
        }

        public void Clear()
        {
            for (int i = 0; i < tabs.Length; i++) {
                // Turning toggles off goes through the same listener, which sets backgrounds to
                // white but keeps selectIndex. So SetOn with the old index afterwards does not
                // fire onChangeTab.
                tabs[i].tgl.isOn = false;
            }
        }

        public void SetText(int idx, string txt)
        {
            if (idx < 0 || idx >= tabs.Length) { return; }
            if(tabs[idx].txt != null) {
                tabs[idx].txt.text = txt;
            }
        }

        public void Enable(int idx)
        {
            if (idx < 0 || idx >= tabs.Length) { return; }
            var tab = tabs[idx];
            tab.tgl.interactable = true;
            if (tabs[idx].txt != null) {
                // The selected tab keeps a clear background and the others are white.
                tab.bg.color = (idx == selectIndex) ? Color.clear : Color.white;
                tab.txt.color = Color.white;
            }
        }

        public void Disable(int idx)
        {
            if (idx < 0 || idx >= tabs.Length) { return; }
            var tab = tabs[idx];
            tab.tgl.interactable = false;
            if (tabs[idx].txt != null) {
                tab.bg.color  = (idx == selectIndex) ? Color.clear : Color.white;
                // Disabled text is drawn dark gray. The background follows the same selection rule
                // as in Enable.
                tab.txt.color = new Color(0.3f,0.3f,0.3f);
            }
        }

        public void SetInteractable(int idx, bool value)
        {
            if (idx < 0 || idx >= tabs.Length) { return; }
            var tab = tabs[idx];
            tab.tgl.interactable = value;
        }

        public void SetTag(int idx, string tag)
        {
            tabs[idx].tgl.gameObject.tag = tag;
        }

        public void ResetTag(int idx)
        {
            tabs[idx].tgl.gameObject.tag = "Untagged";
        }

        public void EnableAll()
        {
            for (int i = 0; i < tabs.Length; i++) {
                Enable(i);
            }
        }

        public void DisableAll()
        {
            for (int i = 0; i < tabs.Length; i++) {
                Disable(i);
            }
        }

		public void SetBadge(int idx)
		{
			if (idx < 0 || idx >= tabs.Length) { return; }
			tabs[idx].badge.SetActive(true);
		}

		public void SetBadgeText(int idx, string text)
		{
			if (idx < 0 || idx >= tabs.Length) { return; }
			tabs[idx].txtBadge.text = text;
		}

		public void ResetBadge(int idx)
		{
			if (idx < 0 || idx >= tabs.Length) { return; }
			tabs[idx].badge.SetActive(false);
		}

        public void SetLock(int idx, System.Action onClick)
        {
            if (idx < 0 || idx >= tabs.Length) { return; }
            tabs[idx].locked.gameObject.SetActive(true);

            // The toggle stops accepting input while the locked overlay button receives the
            // clicks.
            SetInteractable(idx, false);

            // Old listeners are removed first, so repeated SetLock calls keep only the latest
            // action.
            tabs[idx].locked.onClick.RemoveAllListeners();
            tabs[idx].locked.onClick.AddListener(() => {
                if(onClick != null) {
                    onClick();
                }
            });
        }

        public void ResetLock(int idx)
        {
            if (idx < 0 || idx >= tabs.Length) { return; }

            SetInteractable(idx, true);

            tabs[idx].locked.onClick.RemoveAllListeners();
        }

        public void SetCheckmark(int idx, bool value)
        {
            if(idx < 0 || idx >= tabs.Length) { return; }

            tabs[idx].checkmark.SetActive(value);
        }

        void Awake()
        {
            for (int i = 0; i < tabs.Length; i++) {
                // Copies the loop variable so each closure keeps its own tab index.
                int idx = i;
                tabs[idx].tgl.onValueChanged.AddListener((bool b) => {
                    if (b) {
                        if(idx != selectIndex) {
                            if(tabs[idx].bg != null) {
                                tabs[idx].bg.color = Color.clear;
                            }

                            // selectIndex is -1 only before the first selection, so the initial
                            // tab comes up without a sound.
                            if(selectIndex != -1) {
                                SE.Play(SE.Cue.SelectNormal);
                            }

                            selectIndex = idx;
                            if(onChangeTab != null) {
                                onChangeTab(idx);
                            }
                        }
                    }
                    else if(tabs[idx].bg != null) {
                        tabs[idx].bg.color = Color.white;
                    }
                });
            }
        }
    }
}
