/*
 * Three-drama assist tutorial: StartA and StartB are called from outside. Drama 003 starts itself
 * when an EventAssistReceiveUIStay event arrives, and it keeps the game paused until that drama
 * ends and Finish runs.
 */
using static Peltevex.Scenes.Battle.BattleCommon;
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class Assist : Base
	{
		private bool isAssistReceive_;

		public bool IsAssistReceive
		{
			get
			{
				return isAssistReceive_;
			}
			set
			{
				isAssistReceive_ = value;
			}
		}

		public static int TutorialId()
		{
			return 411;
		}

		protected override void DoInitialize()
		{
			// The listener is registered with this object as owner, so Finalyze's
			// SafeAllRemove(this) detaches it. The pause set here is undone in EndProcess.
			Singleton<EventManager>.Instance.AddListener<EventAssistReceiveUIStay>(this, delegate
			{
				Singleton<GameManager>.Instance.SetPause(true);
				StartC();
				EventManager.SafeTrigger(new Peltevex.Scenes.Battle.UI.EventFrontTouchHandler
				{
					isActive = false
				});
			});
		}

		protected override void OnDramaEnd()
		{
			switch (base.Suffix)
			{
			// The end of drama 002 hands touch back to the player. The end of drama 001 does
			// nothing, which leaves the next step to outside callers.
			case "002":
				EventManager.SafeTrigger(new Peltevex.Scenes.Battle.UI.EventFrontTouchHandler
				{
					isActive = true
				});
				break;
			case "003":
				EndProcess();
				break;
			}
		}

		protected override void EndProcess()
		{
			Singleton<GameManager>.Instance.SetPause(false);
			Finish();
		}

		public void StartA()
		{
			DramaCreateWithBlur("001");
		}

		public void StartB()
		{
			DramaCreateWithBlur("002");
		}

		public void StartC()
		{
			DramaCreateWithBlur("003");
		}
	}
}
