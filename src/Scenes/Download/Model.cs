/*
 * Holds the index of the devil picture being shown or loaded, plus the previous index, for
 * restoring after a load error.
 */
using UnityEngine;
using Data = TALVORA.Ab.Data;

namespace Peltevex.Scenes.Download
{
	/// <summary>
	/// 入力値と出力値
	/// </summary>
	public class Model
	{
		public int	devilIndex;
		public int	prevDevilIndex;	//	エラーでやり直す時に前回登録された$devilIndexがわからなくなるので保持
	}
}
