/*
 * Common driver for in-battle tutorials. Initialize stores the server data and calls DoInitialize,
 * where a subclass opens its first drama through DramaCreateWithBlur. The drama's end, tap and
 * event callbacks are routed to the overridable OnDramaEnd, OnDramaTap and OnDramaEvent, and a
 * skip goes straight to EndProcess, where subclasses call Finish. isStartProcessEnd_ ties these
 * steps together: the first drama pauses the game, later dramas only resume drama playback, and
 * Finish clears the flag for the next run.
 */
using System;
using static Peltevex.Scenes.Battle.BattleCommon;
using Peltevex.Game.Chat;
using Peltevex.Game.Drama;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class Base : Control.TutorialBase
	{
		private SCInGameTutorial tutorialData_;

		private string prefix_;

		private string suffix_;

		private int tutorialId_;

		/// <summary>
		/// Set by the first StartProcess call and cleared by Finish. While it is set, new dramas do
		/// not pause the game again.
		/// </summary>
		private bool isStartProcessEnd_;

		/// <summary>
		/// Skip flag from the last drama end, which Finish reports to the server.
		/// </summary>
		private bool isSkip_;

		protected bool isEnd_;

		/// <summary>
		/// Reset to no-ops by every DramaCreateWithBlur call, so handlers attached for one drama
		/// never fire for the next.
		/// </summary>
		public event System.Action DramaEndAction = () => { };
		public event Action<string> DramaTapAction = (string a) => { };
		public event Action<string[]> DramaEventAction = (string[] a) => { };

		public SCInGameTutorial Data
		{
			get
			{
				return tutorialData_;
			}
		}

		public string Prefix
		{
			get
			{
				return prefix_;
			}
		}

		public string Suffix
		{
			get
			{
				return suffix_;
			}
		}

		public int ID
		{
			get
			{
				return tutorialId_;
			}
		}

		public bool IsEnd
		{
			get
			{
				return isEnd_;
			}
		}

		/// <summary>
		/// Order matters: prefix and ID must be set before DoInitialize opens a drama that reads
		/// them. With null data both keep their current values, which are null and 0 on a fresh
		/// object.
		/// </summary>
		public void Initialize(Control control, SCInGameTutorial tutorialData)
		{
			Initialize(control);
			this.tutorialData_ = tutorialData;
			if (this.tutorialData_ != null)
			{
				this.prefix_ = tutorialData.prfx;
				this.tutorialId_ = tutorialData.id;
			}
			Peltevex.Game.Chat.Control.DisableControl();
			DoInitialize();
		}

		public virtual void OnSceneBack()
		{
		}

		public virtual bool IsPlaying()
		{
			return (!isEnd_) ? true : false;
		}

		/// <summary>
		/// Removes every listener registered with this object as owner. It then either creates the
		/// chat or re-enables the existing chat that Initialize disabled.
		/// </summary>
		public virtual void Finalyze()
		{
			EventManager.SafeAllRemove(this);
			if (!Singleton<GameManager>.Instance.IsChatCreated)
			{
				Singleton<GameManager>.Instance.CreateChat();
			}
			else
			{
				Peltevex.Game.Chat.Control.EnableControl();
				Peltevex.Game.Chat.Control.SetBtnInteractable(true);
			}
		}

		public virtual float IsDmgAdj(float damage, ModelDevil target)
		{
			return damage;
		}

		/// <summary>
		/// Returns true only on the first call per tutorial run, and that call is the only one that
		/// pauses the game.
		/// </summary>
		protected bool StartProcess()
		{
			if (isStartProcessEnd_)
			{
				return false;
			}
			Manager.GamePauseProcess(Control);
			isStartProcessEnd_ = true;
			return true;
		}

		protected ViewOnDrama DramaCreateWithBlur(string suffix, bool isStop = true)
		{
			return DramaCreateWithBlur(Prefix, suffix, isStop);
		}

		protected ViewOnDrama DramaCreateWithBlur(string prefix, string suffix, bool isStop = true)
		{
			// A drama after the first calls DramPlayProcess instead of pausing again; when isStop
			// is false it skips even that.
			if (!StartProcess() && isStop)
			{
				Control.DramPlayProcess();
			}
			this.prefix_ = prefix;
			this.suffix_ = suffix;
			this.DramaEndAction = delegate
			{
			};
			this.DramaTapAction = delegate
			{
			};
			this.DramaEventAction = delegate
			{
			};
			// A skip bypasses OnDramaEnd, so any remaining dramas in a subclass chain are not
			// played and EndProcess runs at once.
			Action<bool> onEnd = delegate(bool _isSkip)
			{
				isSkip_ = _isSkip;
				this.DramaEndAction();
				if (_isSkip)
				{
					EndProcess();
				}
				else
				{
					OnDramaEnd();
				}
			};
			Action<string> onTap = delegate(string _tag)
			{
				this.DramaTapAction(_tag);
				OnDramaTap(_tag);
			};
			Action<string[]> onChangeEvent = delegate(string[] _events)
			{
				this.DramaEventAction(_events);
				OnDramaEvent(_events);
			};
			ViewOnDrama viewOnDrama = null;
			// With server data, the drama is looked up from that data and the suffix. Otherwise
			// its name is prefix_ + suffix; for example, a prefix "dng_" with suffix "002" gives
			// "dng_002".
			if (tutorialData_ != null)
			{
				viewOnDrama = ViewOnDrama.Create(tutorialData_, suffix, onEnd, onTap, onChangeEvent);
			}
			else
			{
				viewOnDrama = ViewOnDrama.Create(prefix_ + suffix, onEnd, onTap, onChangeEvent);
			}
			viewOnDrama.OnActorChange = delegate(bool isChange)
			{
				viewOnDrama.DramaPlayer.BlackBG(isChange);
			};
			// Front touch is disabled for every drama, and subclasses re-enable it where the
			// player must act.
			EventManager.SafeTrigger(new Peltevex.Scenes.Battle.UI.EventFrontTouchHandler
			{
				isActive = false
			});
			viewOnDrama.IsEnableChat = false;
			return viewOnDrama;
		}

		protected void Finish(bool isSendTutorialId = false, System.Action sendEndAction = null, bool isSendConnect = true)
		{
			// An ID of -128 skips marking the tutorial finished in the model and removing it from
			// the context list.
			if (ID != -128)
			{
				base.Model.FinishIngameTutorialData(ID);
				Peltevex.Common.Context.RemoveInGameTutorialList(ID);
			}
			ViewOnDrama.End();
			GameManager instance = Singleton<GameManager>.Instance;
			instance.IsEnableSubButton = true;
			isStartProcessEnd_ = false;
			// Without a server call, the instance is deleted at once and sendEndAction never runs.
			if (!isSendConnect)
			{
				Singleton<Manager>.Instance.DeleteInstance(ID);
				return;
			}
			// sendEndAction runs only when the server end request calls back, and always before
			// the instance is deleted.
			System.Action sendEndAction2 = delegate
			{
				if (sendEndAction != null)
				{
					sendEndAction();
				}
				Singleton<Manager>.Instance.DeleteInstance(ID);
			};
			// The real ID is sent only when requested; otherwise 0 is sent.
			if (isSendTutorialId)
			{
				TutorialDramaConnect.InGameTutorialEnd(ID, isSkip_, sendEndAction2);
			}
			else
			{
				TutorialDramaConnect.InGameTutorialEnd(0, isSkip_, sendEndAction2);
			}
		}

		protected virtual void DoInitialize()
		{
		}

		protected virtual void OnDramaEnd()
		{
		}

		protected virtual void OnDramaTap(string tag)
		{
		}

		protected virtual void OnDramaEvent(string[] events)
		{
		}

		protected virtual void EndProcess()
		{
		}
	}
}
