/*
 * Keeps one transform's world position locked to another's. Init stores the source and target and
 * copies once at once, so the target is placed before the first frame. Update then copies the
 * position every frame; rotation and scale are never copied, and nothing happens while either
 * transform is null.
 */
using UnityEngine;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// 位置連动クラス
    /// </summary>
	public class LinkPosition : MonoBehaviour
	{
// void メソッド //

        //==============================================================================

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="src">コピー元</param>
        /// <param name="dst">コピー先</param>
        public void Init( Transform src, Transform dst )
        {
            mSrc        = src;
            mDst        = dst;

            // The immediate copy spares the target one frame at its old position.
            Update();
        }

        //==============================================================================

        /// <summary>
        /// unity標準::更新
        /// </summary>
        void Update()
        {
            if( mSrc != null && mDst != null )
            {
                mDst.position = mSrc.position;
            }
        }

// メンバ変数 //

        /// <summary>コピー元</summary>
        private Transform           mSrc;

        /// <summary>コピー先</summary>
        private Transform           mDst;
    }
}
