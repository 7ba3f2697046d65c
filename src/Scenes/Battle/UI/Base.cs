/*
 * Adds a Create(root) entry point on top of UIBase. It instantiates the view through DoCreate and
 * then runs the subclass's abstract Setup, so every view made this way is set up before it is
 * returned.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI
{
    /// <summary>
    /// ベースクラス.
    /// </summary>
    public abstract class Base<Self> : UIBase<Self> where Self : Base<Self>
    {
        /// <summary>生成.</summary>
        /// <param name="root">親.</param>
        /// <returns>ビューインスタンス.</returns>
        public static Self Create(Transform root)
        {
            var view = DoCreate(root);
            view.Setup();
            return view;
        }

        /// <summary>初期化.</summary>
        protected abstract void Setup();
    }
}
