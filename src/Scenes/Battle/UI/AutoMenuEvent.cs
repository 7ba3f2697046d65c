/*
 * Relays the parameterless calls OnMenuOpen and OnMenuClose to the matching public delegates, and
 * does nothing when a delegate is null. The Unity lifecycle methods are empty.
 */
using UnityEngine;
using System;

namespace Peltevex.Scenes.Battle.UI
{
	public class AutoMenuEvent : MonoBehaviour
	{
        #region Public フィールド
        public System.Action onMenuOpen;   // Auto表示
        public System.Action onMenuClose;  // Auto非表示
        #endregion

        #region Public メソッド
        /// <summary>
        /// The public method lets an external caller reach the delegate; the assigned delegate
        /// decides what happens.
        /// </summary>
        public void OnMenuOpen()    // Auto表示
        {
            if (onMenuOpen != null)
                onMenuOpen();
        }

        public void OnMenuClose()   // Auto非表示
        {
            if (onMenuClose != null)
                onMenuClose();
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
