/*
 * Minimal view type that supplies the prefab name auto_talk_dlg to the shared creation path. Its
 * Setup and Unity lifecycle methods do nothing. It declares no GroupName, so UIBase places it in
 * the battle group.
 */
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.UI
{
    public class AutoTalkView : Base<AutoTalkView>
    {
        #region 静的メソッド
        /// <summary>プレハブ名取得.</summary>
        public static string PrefabName() { return "auto_talk_dlg"; }
        #endregion

        #region UIBase メソッド
        /// <summary>初期化.</summary>
        protected override void Setup()
        {
        }
        #endregion

        #region MonoBehaviour イベント
        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }

        void OnDestroy()
        {
        }
        #endregion
    }
}
