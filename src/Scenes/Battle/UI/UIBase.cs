/*
 * Generic base for battle views that builds them from a prefab found by reflection. DoCreate calls
 * the derived type's static PrefabName method and, when it exists, its GroupName method. It then
 * instantiates the prefab through the UI manager under root and returns the view. The class also
 * offers a helper that replaces a button's click listeners with one action, and a virtual
 * SetActive that toggles the game object.
 */
using UnityEngine;
using System;
using Peltevex.Common.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Battle.UI
{
    /// <summary>
    /// UIベースクラス.
    /// </summary>
    public class UIBase<T> : MonoBehaviour where T : UIBase<T>
    {
        #region Static Methods
        /// <summary>生成.</summary>
        /// <param name="root">親.</param>
        /// <returns>ビューインスタンス.</returns>
        public static T DoCreate(Transform root)
        {
            var prefabName = GetPrefabName<T>();
            // A null or empty prefab name returns null and creates nothing.
            if (string.IsNullOrEmpty(prefabName))
            {
                return null;
            }

            var groupName = GetGroupName<T>();
            var view = Sys.UI.Manager.Create<T>(ResourcePath.createUI(prefabName), root, groupName);
            // Activating an inactive instance once lets Unity run Awake on its components. It is
            // then deactivated again, so the view comes back inactive as the prefab made it.
            if (!view.gameObject.activeSelf)
            {
                view.gameObject.SetActive(true);
                view.gameObject.SetActive(false);
            }
            return view;
        }
        #endregion

        #region テンプレート化、中でボタンのリスナを設定しています
        public static void SetClickListener(UnityEngine.UI.Button button, System.Action action)
        {
            // Clears listeners added at run time so that repeated calls do not stack. A null
            // action leaves the button with none.
            button.onClick.RemoveAllListeners();

            // クリックイベントを通知
            if (action != null)
            {
                button.onClick.AddListener(() =>
                {
                    if (action != null) { action(); }
                });
            }
        }
        #endregion

        #region Private Methods
        /// <summary>プレハブ名取得.</summary>
        private static string GetPrefabName<U>() where U : UIBase<U>
        {
            var type = typeof(T);
            // Looks up a public static PrefabName on T and casts the result to string; View, for
            // example, returns "auto_talk_dlg".
            var method = type.GetMethod("PrefabName");
            var retValue = (string)method.Invoke(null, null);
            return retValue;
        }

        /// <summary>グループ名取得.</summary>
        private static string GetGroupName<U>() where U : UIBase<U>
        {
            var type = typeof(T);
            var method = type.GetMethod("GroupName");
            // Types without a GroupName method go into the "battle" group.
            if (method == null)
            {
                return "battle";
            }
            var retValue = (string)method.Invoke(null, null);
            return retValue;
        }
        #endregion

        #region Public Methods
        /// <summary>表示制御.</summary>
        /// <param name="isActive">アクティブフラグ.</param>
        public virtual void SetActive(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }
        #endregion
    }
}
