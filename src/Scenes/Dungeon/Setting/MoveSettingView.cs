/*
 * Shows the dungeon movement-mode panel. Create instantiates the prefab, and Setup opens an info
 * banner, checks the toggle for the current mode, fills the labels and plays the entry animation.
 * Tapping the wall plays the "out" animation before calling onClosed, while the back button calls
 * onClosed at once. onClosed and onMoveModeChanged are invoked without null checks, so they must
 * be set before the user interacts with the panel.
 */
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace Peltevex.Scenes.Dungeon.Setting
{
    public class MoveSettingView : MonoBehaviour
    {
        [SerializeField]
        private Animator anim;

        [SerializeField]
        private Text[] txt;

        [SerializeField]
        private Wall wall;

        [SerializeField]
        private Toggle[] moveMode;

        [SerializeField]
        private Transform backRoot;

        InfoView infoView;

        [SerializeField] GameObject tutorial_target_node;
        [SerializeField] GameObject tutorial_target_wipe;

        public Action onClosed;
        public Action<int> onMoveModeChanged;

        public static MoveSettingView Create(int move_mode,string current_tutorial)
        {
            var view = Manager.Create<MoveSettingView>("Prefabs/Dungeon/Setting/dungeon_setting_move_ui", null, "dungeon", null, TALVORA.uGUI.Layer.UI, true);
            view.Setup(move_mode,current_tutorial);
            return view;
        }
        void Setup(int move_mode,string current_tutorial)
        {
            infoView = InfoView.Create(TALVORA.Text.Manager.GetText("dungeon_menu_info_move"), "dungeon");
            wall.onClick = () => StartCoroutine(CloseProc());
            ButtonBack.Create(backRoot).onClick = () => onClosed();

            // move_mode must be a valid index into moveMode. It is set before the listeners are
            // added, so the initial selection does not call onMoveModeChanged.
            moveMode[move_mode].isOn = true;
            for (int i = 0; i < moveMode.Length; i++)
            {
                // Copying i gives each listener its own index instead of the loop variable's final
                // value.
                var mode = i;
                moveMode[i].onValueChanged.AddListener((flag) =>
                {
                    // Only the toggle that turns on reports its mode; switching from 0 to 2
                    // reports 2 alone.
                    if (flag)
                        onMoveModeChanged(mode);
                });
            }

            // Label i takes key i, so txt must hold no more than these four labels.
            var txts = new string[] { "dungeon_move_setting_title", "dungeon_move_setting_0", "dungeon_move_setting_1", "dungeon_move_setting_2" };
            for (int i = 0; i < txt.Length; i++)
            {
                var label = txt[i];
                label.text = TALVORA.Text.Manager.GetText(txts[i]);
            }

            anim.SetTrigger("entry");

            // Under the TUT_01 tutorial, these two objects are retagged so the tutorial can target
            // them.
            if (current_tutorial == "TUT_01")
            {
                tutorial_target_node.tag = "tutorial_tgt_node_5";
                tutorial_target_wipe.tag = "tutorial_tgt_wipe_1";
            }
        }

        IEnumerator CloseProc()
        {
            anim.SetTrigger("out");
            while (!anim.GetCurrentAnimatorStateInfo(0).IsName("exit")) yield return null;
            onClosed();
        }

        private void OnDestroy()
        {
            // The info banner is a separate object, so it is destroyed together with this view.
            if (infoView != null)
                Destroy(infoView.gameObject);
        }
    }
}
