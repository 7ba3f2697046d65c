/*
 * Copies group buff values and turn counts into the player or enemy buff panel, and toggles the
 * background blur with entry and out animator triggers.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;

namespace Peltevex.Scenes.Battle.UI
{
	/// <summary>
	/// Buffメソッド
	/// </summary>
	public partial class View
	{
		/// <summary>
		/// プレーヤのバフと時間をセットする
		/// </summary>
		public void SetPlayerBuff(ModelDevil.Buff buff)
		{
			// Each value is cast to sbyte, so only -128 to 127 survive intact.
			mPlayerBuffView.SetValue((sbyte)buff.atk_, (sbyte)buff.vit_, (sbyte)buff.agi_, (sbyte)buff.atkTurn_, (sbyte)buff.vitTurn_, (sbyte)buff.agiTurn_);
		}

		/// <summary>
		/// 敵のバフと時間をセットする
		/// </summary>
		public void SetEnemyBuff(ModelDevil.Buff buff)
		{
			mEnemyBuffView.SetValue((sbyte)buff.atk_, (sbyte)buff.vit_, (sbyte)buff.agi_, (sbyte)buff.atkTurn_, (sbyte)buff.vitTurn_, (sbyte)buff.agiTurn_);
		}
		/// <summary>
		/// 背景ブラー
		/// </summary>
		public void SetBlur(bool val)
		{
			if (val)
			{
				if(!mBlurObj.activeSelf) {
          mBlurObj.SetActive(true);
          mBlurObj.gameObject.GetComponent<Animator>().SetTrigger( "entry" );
        }
			}
			else
			{
				if (mBlurObj.activeInHierarchy)
				{
          mBlurObj.gameObject.GetComponent<Animator>().SetTrigger( "out" );
					// The blur deactivates only when the event receiver fires, and enabling it
					// while it is still active sends no entry trigger.
					mBlurObj.gameObject.GetComponent<Common.Animation.EventReceiver>().onEvent = delegate (int _) { this.mBlurObj.SetActive(false); };
				}
			}
		}
  }
}
