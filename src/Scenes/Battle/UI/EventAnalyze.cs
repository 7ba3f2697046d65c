using System.Collections.Generic;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI
{
    internal class EventAnalyzeShow : EventBase
    {
        public bool isShow;
        public ModelDevil model;

        /// <summary>
        /// Model may be null, for instance when hiding.
        /// </summary>
        public EventAnalyzeShow(bool isShow, ModelDevil model = null)
        {
            this.isShow = isShow;
            this.model = model;
        }
    }

    internal class EventAnalyzeActive : EventBase
    {
        public bool isActive;
        public ModelDevil model;

        public EventAnalyzeActive(bool isActive, ModelDevil model = null)
        {
            this.isActive = isActive;
            this.model = model;
        }
    }

    internal class EventAnalyzeRefresh : EventBase
    {
        public ModelDevil model;
        public bool isReset;

        public EventAnalyzeRefresh(ModelDevil model, bool isReset = false)
        {
            this.model = model;
            this.isReset = isReset;
        }
    }

    internal class EventAnalyzeBlink : EventBase
    {
        public int attr = -1;

        /// <summary>
        /// Attribute index to blink; -1 is the default.
        /// </summary>
        public EventAnalyzeBlink(int attr=-1)
        {
            this.attr = attr;
        }
    }
    
    internal class EventAnalyzeTarget : EventBase
	{
		public const int INVALID = -1;
		/// <summary>
		/// INVALID (-1) means no target is selected.
		/// </summary>
		public int targetIndex = INVALID;

		public EventAnalyzeTarget(int targetIndex = INVALID)
		{
			this.targetIndex = targetIndex;
		}
	}

    /// <summary>
    /// Event when pressing the menu button
    /// </summary>
    internal class EventOpenMenu : EventBase
    {
        public EventOpenMenu()
        {

        }
    }


    /// <summary>
    /// Events related to the summoner
    /// </summary>
    internal class EventSummonerMessage : EventBase
    {
        public Http.SummonerSkill.SCObsBD           skill;
        public List<Http.SummonerSkill.SCObsBD>     skills;
        public ModelGroup                           group;
        public ModelSummoner.MessageTiming          timing;
    }

    internal class EventBattleInfo : EventBase
    {
        /// <summary>
        /// Supplies messages one by one. Clear drops both the enumerator and any current text.
        /// </summary>
        public System.Collections.Generic.IEnumerator<string>
            enumerator;

        public string text;

        public void Clear()
        {
            this.enumerator = null;
            this.text       = null;
        }
    }

    internal class EventPlayAction : EventBase
    {
        public string message;
    }

    /// <summary>
    /// Event related to the status UI throughout the process (UI exclusion etc.)
    /// </summary>
    internal class EventSituation : EventBase
    {
        /// <summary> Error UI exclusion flag </summary>
        public bool isDisable;

        /// <summary> Status UI hide flag </summary>
        public bool isClose;

        /// <summary> Whether to hide the button inside or not</summary>
        public bool isButtonHide;
    }

    internal class EventFrontTouchHandler : EventBase
    {
        public bool isActive;
        public bool isClear;
    }
    internal class EventFrontTouch : EventBase
    {
    }

    /// <summary> UI stay event for the duration that some UI processing is performed from a method that depends on the measurement of time such as Invoke </summary>
    internal class EventAssistReceiveUIStay : EventBase
    {
        
    }

    internal class EventTargetUpdate : EventBase
    {
        /// <summary> If the target which changed is Status analysis (if you want to update analysis status, set this)</summary>
        public int targetIndex = -1;
    }

    /// <summary> Event to update the gameObject to reflect it </summary>
    public class EventEnemyTargetObj : EventBase
    {
        /// <summary>
        /// Null until the sender fills it.
        /// </summary>
        public GameObject[] gobTarget = null;
    }

    /// <summary>Event to indicate that the set order analysis may be opened.</summary>
    public class EventOpenSituation : EventBase
    {
        /// <summary> If the set order order analysis is opened, true. </summary>
        public bool isOpen = true;
    }

    /// <summary> Event for notification of damage points in Situation </summary>
    public class EventSituationDamage : EventBase
    {
        /// <summary> Target UNIT ID </summary>
        public long   uniq;

        /// <summary> Damage value </summary>
        public int    damage;
    }

    /// <summary> Event for notification of damage points in GateKeeper </summary>
    public class EventGKHpDamage : EventBase
    {

    }
}
