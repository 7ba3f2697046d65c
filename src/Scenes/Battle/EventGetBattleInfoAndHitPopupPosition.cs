/*
 * Two battle event payloads sent through EventManager: one carrying turn, command and chain flags,
 * and one carrying a screen point and a popup direction.
 */
namespace Peltevex.Scenes.Battle
{
	using UnityEngine;
	using Peltevex.Game;

	class EventGetBattleInfo : EventBase
	{
		public bool isBonusTurn;
		public Game.Battle.CommandType commandType;
		public bool isChainSkill;
	}

	class EventHitPopupPosition : EventBase
	{
		public enum EffectType {
			None,
			Up,
			Down,
		};
		public Vector3 screenPoint;
		public EffectType type;

		public EventHitPopupPosition( Vector3 screenPoint,EffectType type )
		{
			this.screenPoint = screenPoint;
			this.type = type;
		}
	}
}
