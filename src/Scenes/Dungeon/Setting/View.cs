/*
 * Shows the dungeon settings panel: four graphics quality toggles, horizontal and vertical swipe,
 * turn move and power saving. Create instantiates the prefab and Setup attaches listeners, then
 * sets each toggle's starting value. Each toggle forwards changes to its public callback only if
 * that callback is set. Tapping the wall or the back button calls onClosed directly, with no exit
 * animation.
 */
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using static Peltevex.Utility.ShaderSet;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;

namespace Peltevex.Scenes.Dungeon.Setting
{
    public class View : MonoBehaviour
    {
        [SerializeField]
        private Animator anim;

        [SerializeField]
        private Toggle tglQualityHigh;

        [SerializeField]
        private Toggle tglQualityNormal;

        [SerializeField]
        private Toggle tglQualityLow;

        [SerializeField]
        private Toggle tglQualityLowest;

        [SerializeField]
        private Toggle tglSwipeH;

        [SerializeField]
        private Toggle tglSwipeV;

        [SerializeField]
        private Toggle tglTurnMove;

        [SerializeField]
        private Toggle tglPowerSaving;

        [SerializeField]
        private Wall wall;

        [SerializeField]
        private Transform backRoot;

        public System.Action onClosed;
        public System.Action<GraphicsQualityLevel> onChangeQuality;
        public System.Action<bool> onChangeSwipeV;
        public System.Action<bool> onChangeSwipeH;
        public System.Action<bool> onTurnMove;
        public System.Action<bool> onPowerSaving;

        // InfoView
        InfoView infoView;

        public static View Create(bool swipeH, bool swipeV,  bool turn_move)
        {
            var view = Manager.Create<View>("Prefabs/Dungeon/Setting/dungeon_setting_ui", null, "dungeon", null, TALVORA.uGUI.Layer.UI, true);
            view.Setup(swipeH, swipeV, turn_move);
            return view;
        }

        private void Setup(bool swipeH, bool swipeV, bool turn_move)
        {
            infoView = InfoView.Create(TALVORA.Text.Manager.GetText("dungeon_menu_info_setting"), "dungeon");

            // A quality toggle reports only when it turns on, so a switch between levels reports
            // the new level once.
            tglQualityHigh.onValueChanged.AddListener((v) => { if (v && onChangeQuality != null) onChangeQuality(GraphicsQualityLevel.High); });
            tglQualityNormal.onValueChanged.AddListener((v) => { if (v && onChangeQuality != null) onChangeQuality(GraphicsQualityLevel.Normal); });
            tglQualityLow.onValueChanged.AddListener((v) => { if (v && onChangeQuality != null) onChangeQuality(GraphicsQualityLevel.Low); });
            tglQualityLowest.onValueChanged.AddListener((v) => { if (v && onChangeQuality != null) onChangeQuality(GraphicsQualityLevel.Lowest); });

            tglSwipeH.onValueChanged.AddListener((v) => { if (onChangeSwipeH != null) onChangeSwipeH(v); });
            tglSwipeV.onValueChanged.AddListener((v) => { if (onChangeSwipeV != null) onChangeSwipeV(v); });
            tglTurnMove.onValueChanged.AddListener((v) => { if (onTurnMove != null) onTurnMove(v); });
            tglPowerSaving.onValueChanged.AddListener((v) => { if (onPowerSaving != null) onPowerSaving(v); });

            // Any level other than High, Normal or Low, including Lowest, checks the Lowest
            // toggle.
            var quality = TALVORA.Common.Singleton<Context>.Instance.GraphicsQuality;
            if (quality == GraphicsQualityLevel.High)
            {
                tglQualityHigh.isOn = true;
            }
            else if(quality == GraphicsQualityLevel.Normal)
            {
                tglQualityNormal.isOn = true;
            }
            else if (quality == GraphicsQualityLevel.Low)
            {
                tglQualityLow.isOn = true;
            }
            else
            {
                tglQualityLowest.isOn = true;
            }

            // The listeners are already attached, but the callbacks cannot be assigned until
            // Create returns, so these starting values reach no caller.
            tglSwipeH.isOn = swipeH;
            tglSwipeV.isOn = swipeV;
            tglTurnMove.isOn = turn_move;
            // Power saving is read from Static rather than passed in like the other flags.
            tglPowerSaving.isOn = Static.IsPowerSaving;

            // onClosed has no null check and must be assigned before the user can tap.
            wall.onClick = () => onClosed();
            ButtonBack.Create(backRoot).onClick = () => onClosed();

            anim.SetTrigger("entry");
        }
        private void OnDestroy()
        {
            if (infoView != null)
                Destroy(infoView.gameObject);
        }
    }
}
