/*
 * Builds the magatama ranking dialog. Create loads the dialog prefab into the
 * devil_review_magatama UI group on the overlay layer. Setup sets its localized title and close
 * button, adds one ItemView per rank entry under the content root and forwards each row's click to
 * onClick. OnChangeTab replaces the rows with another array after ClearSkillList empties the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.DevilReview.Magatama {
    public class View : Common.UI.Dialog.View {
        public Action onClosed = null;
        public Action<SCMagatamaRank> onClick = null;
        [SerializeField]
        private Transform trsContentRoot = null;

        public static View Create(SCMagatamaRank[] mgtms) {
            var view = Manager.Create<View>("Prefabs/DevilReview/Magatama/magatama_ui",
                null, "devil_review_magatama", null, TALVORA.uGUI.Layer.Overlay, true);
            view.Setup(mgtms);
            return view;
        }

        private void Setup(SCMagatamaRank[] mgtms) {
            Setup(TALVORA.Text.Manager.GetText("devil_review_magatama_ranking_title"),
                    null,
                    (int i) => {
                        if (null != onClosed) {
                            onClosed();
                        }
                    },
                    Common.UI.Dialog.Size.None,
                    Common.UI.Dialog.Button.Close);

            foreach(var mgtm in mgtms) {
                var itemView = ItemView.Create(mgtm, trsContentRoot);
                itemView.onClick = (SCMagatamaRank _magatama) => {
                    if (null != this.onClick) {
                        onClick(_magatama);
                    }
                };
            }
        }

        private void OnChangeTab(SCMagatamaRank[] mgtms) {
            // A null array leaves the current rows in place.
            if (mgtms == null) {
                return;
            }

            ClearSkillList();
            for(int i = 0; i < mgtms.Length; i++)
            {
                var itemView = ItemView.Create(mgtms[i], trsContentRoot);
                itemView.onClick = (SCMagatamaRank _magatama) => {
                    if(null != onClick)
                    {
                        onClick(_magatama);
                    }
                };
            }
        }
            
        private void ClearSkillList(){
            // Unity's Destroy takes effect at the end of the frame, so the old rows still exist
            // while the new ones are created; the content position is then reset to zero.
            foreach (Transform child in trsContentRoot) {
                Destroy (child.gameObject);
            }
            trsContentRoot.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
        }
    }
}
