using UnityEngine;
using Peltevex.Scenes.Battle;

namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// カメラのアニメーション
	/// </summary>
	public class CameraCurveAnimation
	{
	}
}
