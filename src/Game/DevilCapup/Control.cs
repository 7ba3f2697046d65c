/*
 * Runs the devil card capacity-up flow as a single UI controller driven by a state machine that
 * Update advances each frame. Create builds or reuses the instance, and Setup takes a snapshot of
 * Context.capacity_up and enters the confirmation dialog state. OK on the View checks the player's
 * gold or CP against the cost, then shows a shortage dialog, opens the CP purchase flow or sends
 * the exec request. A successful exec stores the returned capacity data, shows a success dialog,
 * deducts the cost locally and reports the new maximum through onUpdate. The flow normally ends in
 * Term, which fires onFinished, destroys the instance and unmounts the back key; a failed exec
 * instead destroys the object and returns to the title.
 */
using System;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Scene;
using TALVORA.uGUI;
using TALVORA.Text;
using TALVORA.Touch;
using Peltevex.Common;
using Peltevex.Http.Devil;
using TALVORA.Http;
using Peltevex.Common.UI.Dialog;

namespace Peltevex.Game.DevilCapup
{
	public class Control : MonoBehaviour, IBackKey
	{
		/// <summary>
		/// Singleton reference that Create returns while set; Remove destroys it and resets it to
		/// null.
		/// </summary>
		private static Control instance = null;

		public Action onShop;
		public Action<int> onUpdate;
		public Action onFinished;

		private Mode mode;

		private Connect connect_ = new Connect();

		/// <summary>
		/// Snapshot of the capacity data taken in Setup. The exec success replaces
		/// Context.capacity_up but not this field, so the success dialog and local updates use the
		/// before/after values that were offered.
		/// </summary>
		private SCCapacityUp capacityUp;

		private View view_;

		private bool isExpansion_;

		/// <summary>
		/// Set to false while the confirmation View waits for input, so OnBackKey does nothing
		/// then; the cancel and shortage paths set it back to true.
		/// </summary>
		private bool isEnableBackKey = true;

		public enum IsCapacityUpResponse
		{
			NotExec,
			Safety,
			Need,
			IsMax,
		}

		/// <summary>
		/// A second call while an instance exists returns that instance and ignores the new
		/// isExpansion value.
		/// </summary>
		public static Control Create(bool isExpansion)
		{
			if (instance != null)
			{
				return instance;
			}
			instance = Peltevex.Sys.UI.Manager.Create<Control>("Prefabs/DevilCapup/devil_capup_ctrl", null, "devil_card_capacity_up", null, Layer.Overlay, false);
			instance.Setup(isExpansion);
			return instance;
		}

		private void Setup(bool isExpansion)
		{
			this.isExpansion_ = isExpansion;

			// Registers OnBackKey; Term and the failed exec path unmount it again.
			BackKey.Mount(this);

			// Assigned before the first state is entered, because DevilCapupDialog_Init reads it.
			this.capacityUp = Peltevex.Common.Context.capacity_up;
			this.mode = Mode.create<State>(this);
			this.mode.set(State.DevilCapupDialog);
		}

		/// <summary>
		/// Compares owned cards plus addCard against the capacity before expansion, e.g. 99 owned,
		/// capacity 100, adding 2 gives 101 &gt; 100, so Need. Without capacity_up data it returns
		/// NotExec; over capacity without a consume cost (no expansion offered) it returns IsMax.
		/// </summary>
		public static IsCapacityUpResponse IsCapacityUp(int addCard = 1)
		{
			if (Peltevex.Common.Context.capacity_up == null)
			{
				return IsCapacityUpResponse.NotExec;
			}

			int capacity = Peltevex.Common.Context.capacity_up.before;
			int ownCount = DevilList.Model.DevilNum;
			bool isCapacityUp = ownCount + addCard > capacity;
			if (!isCapacityUp)
			{
				return IsCapacityUpResponse.Safety;
			}
			else if (isCapacityUp && Peltevex.Common.Context.capacity_up.consume != null)
			{
				return IsCapacityUpResponse.Need;
			}
			return IsCapacityUpResponse.IsMax;
		}

		private void EnableView()
		{
			if (this.view_ != null)
			{
				// Each handler clears both callbacks first, so a second press on the View cannot
				// run the flow twice.
				this.view_.onCancel = delegate ()
				{
					this.DisableView();

					this.isEnableBackKey = true;
					this.mode.set(State.Term);
				};

				this.view_.onOk = delegate ()
				{
					this.DisableView();
					this.CheckOwnItem();
				};
			}
		}

		private void DisableView()
		{
			this.view_.onCancel = null;
			this.view_.onOk = null;
		}

		private void CheckOwnItem()
		{
			// Gold costs are checked against User.mc and CP costs against User.cp. For example, a
			// CP cost of 50 with 30 owned goes to CpBuySelect. Any other consume type, or enough
			// of the resource, goes straight to the exec request.
			if (this.capacityUp.consume.type == (int)Peltevex.Game.PlayerInfo.ResourceType.Gold && this.capacityUp.consume.num > PlayerInfo.Model.User.mc)
			{
				this.isEnableBackKey = true;
				this.mode.set(State.NotEnoughGoldDialog);
			}
			else if (this.capacityUp.consume.type == (int)Peltevex.Game.PlayerInfo.ResourceType.CP && this.capacityUp.consume.num > PlayerInfo.Model.User.cp)
			{
				this.isEnableBackKey = true;
				this.mode.set(State.CpBuySelect);
			}
			else
			{
				this.mode.set(State.DevilCapupExec);
			}
		}

		private void DevilCapupDialog_Init()
		{
			// No capacity data or no consume cost means no expansion is offered, so the "full"
			// dialog is shown instead of the View.
			if (this.capacityUp == null || this.capacityUp.consume == null)
			{
				this.mode.set(State.CannotExpandDialog);
				return;
			}
			// The View's title switches to the "not enough" variant when the controller was not
			// created for an expansion.
			this.view_ = View.Create(this.capacityUp.consume, this.capacityUp.before, this.capacityUp.after, !this.isExpansion_);

			this.isEnableBackKey = false;
			EnableView();
		}

		private void DevilCapupExec_Init()
		{
			connect_.RequestDevilCapupExec(delegate (DevilCardCapacityUpExecResponse res, int res_code)
			{
				// A positive code ends the flow quietly. A zero code with a response succeeds. A
				// negative code, or a null response, destroys this object, unmounts the back key
				// and returns to the title.
				if (res_code > 0)
				{
					this.mode.set(State.Term);
					return;
				}

				if (!connect_.error && res != null)
				{
					// キャパ拡張
					Common.Context.capacity_up = res.capacity_up;
					this.mode.set(State.DevilCapupSuccess);
				}
				else
				{
					GameObject.Destroy(this.gameObject);
					BackKey.Unmount(this);
					Common.Static.ReturnTitle();
				}
			});
		}

		private void DevilCapupSuccess_Init()
		{
			this.isEnableBackKey = true;

			string message = TALVORA.Text.Manager.GetText("devil_card_capacity_up_success", capacityUp.before, capacityUp.after);
			new Peltevex.Common.UI.Dialog.Control(null, message, null, (int id) =>
			{
				this.mode.set(State.Term);
			}, Size.S, Peltevex.Common.UI.Dialog.Button.Close);

			// UI更新のためだけの更新なので再度GET_BOXは不要のためローカルに代入している
			Peltevex.Game.PlayerInfo.Model.SubResource(capacityUp.consume.type, capacityUp.consume.num);
			DevilList.Model.SetOwnDevilMax(capacityUp.after);

			// Listeners receive the new maximum, e.g. 110 after expanding from 100.
			if (this.onUpdate != null)
			{
				this.onUpdate(capacityUp.after);
			}
		}

		private void CannotExpandDialog_Init()
		{
			new Peltevex.Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("devil_card_capacity_up_full"), null, (int id) => 
			{
				this.mode.set(State.Term);
			}, Size.S, Peltevex.Common.UI.Dialog.Button.Ok);
		}

		private void NotEnoughGoldDialog_Init()
		{
			new Peltevex.Common.UI.Dialog.Control(string.Empty, TALVORA.Text.Manager.GetText("devil_card_capacity_up_fail_gold_msg"), null, delegate (int _val)
			{
				// Value 1 calls onShop before ending the flow, and value 0 ends it directly; any
				// other value leaves the state unchanged.
				if (_val == 0)
				{
					this.mode.set(State.Term);
				}
				else if (_val == 1)
				{
					if (this.onShop != null)
					{
						this.onShop();
					}

					this.mode.set(State.Term);
				}
			}, Size.S,
				new Button
				{
					size = Peltevex.Common.UI.ButtonCommon.Size.Medium,
					color = Peltevex.Common.UI.ButtonCommon.Color.Blue,
					text = TALVORA.Text.Manager.GetText("devil_card_capacity_up_fail_gold_no")
				},
				new Button
				{
					size = Peltevex.Common.UI.ButtonCommon.Size.Medium,
					color = Peltevex.Common.UI.ButtonCommon.Color.Yellow,
					text = TALVORA.Text.Manager.GetText("devil_card_capacity_up_fail_gold_yes")
				});
		}

		private void CpBuySelect_Init()
		{
			// Hands off to the recover controller's CP purchase state; when it finishes, this flow
			// ends without retrying the expansion.
			var ctrl = Game.Recover.Control.Create(Game.Recover.Control.State.CpBuySelect, Game.Recover.View.Type.None, null, true);
			ctrl.onFinished = () => 
			{
				this.mode.set(State.Term);
			};
		}

		private void Term_Init()
		{
			// onFinished runs before the instance is destroyed. ClearGroup then clears the
			// "devil_card_capacity_up" group that both this controller and its View were created
			// in.
			if (this.onFinished != null)
			{
				this.onFinished();
			}

			Remove();
			BackKey.Unmount(this);
			TALVORA.uGUI.Manager.ClearGroup("devil_card_capacity_up");
		}

		public static void Remove()
		{
			// Destroys the current singleton and clears the reference, so the next Create builds a
			// fresh controller.
			GameObject.Destroy(instance.gameObject);
			instance = null;
		}

		void Update()
		{
			this.mode.proc();
		}

		public void OnBackKey()
		{
			// While the confirmation View is open the back key is ignored; otherwise it ends the
			// flow from any state.
			if (!isEnableBackKey)
				return;
			mode.set(State.Term);
		}

		/// <summary>
		/// Each state except Wait has a matching Name_Init method in this class.
		/// </summary>
		private enum State
		{
			Wait,
			DevilCapupDialog,
			DevilCapupExec,
			DevilCapupSuccess,
			CannotExpandDialog,
			NotEnoughGoldDialog,
			CpBuySelect,
			Term
		}
	}
}
