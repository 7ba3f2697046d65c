/*
 * IBackKey receives back-key presses; ITransition plays forward or backward and exposes IsDone,
 * IsStable and its GameObject.
 */
using UnityEngine;

namespace TALVORA.Scene
{
	public interface IBackKey
	{
		void	OnBackKey();
	}
	
	public interface ITransition
	{
		void Play(bool forward);
		bool IsDone { get; }
		GameObject gameObject { get; }
		bool IsStable { get; set; }					// Stableになるまで自動で破棄されない処理を行えます
	};
}
