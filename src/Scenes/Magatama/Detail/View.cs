/*
 * Magatama detail dialog. Create instantiates the prefab in the "magatama_detail" UI group. Setup
 * looks up the magatama's base data, fills the name and level text, and spawns one effect row per
 * available slot. The dialog's button callback invokes onClosed, which the detail Control sets
 * only while it has control.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI.Dialog;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Magatama.Detail
{
    public class View : Peltevex.Common.UI.Dialog.View
    {
        public Action onClosed = default;

        [SerializeField]
        private Text txtName = default;

        [SerializeField]
        private Text txtLv = default;

        [SerializeField]
        private Transform[] trsEffectArray = default;

        public static View Create(SCMagatama magatama)
        {
            var prefab = Manager.Create<View>("Prefabs/Magatama/Detail/magatama_detail", null, "magatama_detail", null, TALVORA.uGUI.Layer.UI, true);
            prefab.Setup(magatama);
            return prefab;
        }

        private void Setup(SCMagatama magatama)
        {
            Peltevex.Http.Magatama.SCBD bd = Context.FindMagatama(magatama.id);
            // Without base data Setup returns before base.Setup, so no close callback is
            // registered and the text fields keep their prefab values.
            if (bd == null) return;

            base.Setup(null, null, delegate(int i)
            {
                if (onClosed != null)
                {
                    onClosed();
                }
            }, Peltevex.Common.UI.Dialog.Size.None, new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close });

            txtName.text = bd.name;
            // The level is formatted through the "game_level" text entry.
            txtLv.text = TALVORA.Text.Manager.GetText("game_level", magatama.lv);

            // The loop stops at the shorter of the two arrays; for example, 4 effects and 3 slots
            // show 3 rows.
            for (int i = 0; i < magatama.effs.Length && i < trsEffectArray.Length; i++)
            {
                EffectItemView.Create(magatama.effs[i], trsEffectArray[i]);
            }
        }
    }
}
