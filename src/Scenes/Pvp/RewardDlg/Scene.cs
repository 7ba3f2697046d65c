/*
 * Declares the reward dialog's two tabs. Class is tab index 0 and Rank is tab index 1.
 */
using UnityEngine;

namespace Peltevex.Scenes.Pvp.RewardDlg
{
	public class Scene
	{
		public enum Tab
		{
			Class,
			Rank,
		};
	}
}
