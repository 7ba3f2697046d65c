/*
 * Drives the guild applicant list screen. OnStart builds the member view, back button and info
 * view once; on later starts it only reapplies sorting from the model. Every action wired in
 * StartControl first calls StopControl, asks for confirmation, sends the request through Connect,
 * and on success updates the model, result_ and view before a finish dialog. result_ is what Scene
 * hands back to the previous scene, so each change to the applicant list is mirrored into
 * result_.applicants.
 */
using System;
using UnityEngine;
using Peltevex.Game;
using Peltevex.Game.Guild;
using Peltevex.Game.Guild.Member;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Applicant
{
	public class Control : MonoBehaviour
	{
		private Scene				scene_;
		private Model				model_;
		private Result				result_;

		private Peltevex.Game.Guild.Member.View view;
		private Common.UI.ButtonBack btnBack;
		private Connect				connect = new Connect();

		public void OnInit()
		{
		}

		public void OnStart()
		{
			// The main menu is removed while this screen is shown.
			Peltevex.Game.MainMenu.Control.Remove();

			if (view == null)
			{
				view = Peltevex.Game.Guild.Member.View.Create(Peltevex.Game.Guild.Member.Model.Scene.Applicant, model_.SortedMembers, model_.SortName, model_.memberMax);
				btnBack = Common.UI.ButtonBack.Create(view.transform);
				Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("guild_applicant_info_msg"), "guild_member");
			}
			else
			{
				// When the model flags a pending re-sort, the list is rebuilt and the flag
				// cleared. Otherwise only the sort button label and count are refreshed.
				if (model_.isSort == true)
				{
					view.Refresh(model_.SortedMembers);
					view.ChangeSortButton(model_.SortName, model_.Members.Length, model_.memberMax, Peltevex.Game.Guild.Member.Model.Scene.Applicant);
					model_.isSort = false;
				}
				else
				{
					// A null member list counts as 0.
					view.ChangeSortButton(model_.SortName, model_.Members != null ? model_.Members.Length : 0, model_.memberMax, Peltevex.Game.Guild.Member.Model.Scene.Applicant);
				}
			}
		}

		public void StartControl()
		{
			btnBack.onClick = delegate ()
			{
				scene_.OnNextScene();
			};

			view.onSelectUser = delegate (int userId)
			{
				StopControl();

				// StopControl runs first, so the list's buttons stop reacting while the player
				// scene is on top.
				scene_.OnAddScene("PlayerSimple", new PlayerSimple.Argument(userId, 8));
			};

			view.onClickRejectAll = delegate ()
			{
				// When no applicant exists, the tap is ignored and the controls stay wired.
				if (model_.ExistsMember == true)
				{
					StopControl();

					Action _decide = delegate ()
						{
							connect.RequestRejectAll(model_.guildId, delegate (GuildMemberRejectAllResponse res)
									{
										if (res != null)
										{
											model_.RejectAll();

											// result_ gets the emptied list, so going back reports
											// that no applicants remain.
											result_.applicants = model_.Members;

											view.Refresh(model_.SortedMembers);

											Close("guild_applicant_cancel_all_finished_msg", delegate ()
														{
															StartControl();
														});
										}

										StartControl();
									});
						};

					new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText("guild_applicant_cancel_all_confirm_msg"), null, delegate (int _value)
							{

								// A value of 1 is OK. Any other value restores the controls
								// without sending a request.
								if (_value == 1)
								{
									_decide();
								}
								else
								{
									StartControl();
								}

							}, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.OkCancel);
				}
			};

			view.onClick = delegate (ButtonView.Type type, int user_id)
				{
					StopControl();

					// Only the Accept button type accepts; every other type goes down the reject
					// path.
					bool    isAccept    = false;
					string  message     = "";
					string  finishedKey = "";

					if (type == ButtonView.Type.Accept)
					{
						isAccept = true;
					}

					message = isAccept ? "guild_applicant_accept_confirm_msg" : "guild_applicant_reject_confirm_msg";

					finishedKey = isAccept ? "guild_applicant_accept_finished_msg" : "guild_applicant_reject_finished_msg";

					Action _success = delegate ()
						{
							Close(finishedKey, delegate ()
									{
										StartControl();
									});
						};

					Action _decide = delegate ()
						{
							if (isAccept == true)
							{
								connect.RequestAccept(model_.guildId, user_id, delegate (GuildMemberAcceptResponse res)
										{
											if (res != null)
											{
												model_.Remove(user_id);

												// Accepting also records the returned member and
												// symbol for the previous scene.
												result_.member	    = res.member;
												result_.symbol	    = res.symbol;
												result_.applicants	= model_.Members;

												view.Refresh(model_.SortedMembers);

												_success();
											}

											StartControl();
										});

							}
							else
							{
								connect.RequestReject(model_.guildId, user_id, delegate (GuildMemberRejectResponse res)
										{
											if (res != null)
											{
												model_.Remove(user_id);

												result_.applicants = model_.Members;

												view.Refresh(model_.SortedMembers);

												_success();
											}

											StartControl();
										});

							}
						};

					new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText(message), null, delegate (int _value)
							{

								if (_value == 1)
								{
									_decide();
								}
								else
								{
									StartControl();
								}

							}, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.OkCancel);
				};

			view.onClickSortFilter = delegate ()
			{
				StopControl();

				// Opens sort filter with the current sort key and direction. Its result comes back
				// through Scene.ReceiveResult.
				scene_.OnAddScene("SortFilter",SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend));
			};
		}

		/// <summary>
		/// Shows the finish message with a single Close button. On dismissal it syncs result_,
		/// recounts members (0 when Members is null), updates the sort button, then runs closed.
		/// </summary>
		private void Close(string msg, Action closed)
		{
			int currentMemberCout = 0;

			new Common.UI.Dialog.Control(null, TALVORA.Text.Manager.GetText(msg), null, delegate (int _)
			{
				result_.applicants = model_.Members;

				if (model_.Members != null)
				{
					currentMemberCout = model_.Members.Length;
				}

				view.ChangeSortButton(model_.SortName, currentMemberCout, model_.memberMax, Peltevex.Game.Guild.Member.Model.Scene.Applicant);

				if (closed != null) closed();
			}, Common.UI.Dialog.Size.Auto, Common.UI.Dialog.Button.Close);
		}

		/// <summary>
		/// Clears the back, onClick and onClickRejectAll handlers. btnBack is null-checked but view
		/// is not, so this must run after OnStart has created the view.
		/// </summary>
		public void StopControl()
		{
			if (btnBack != null) btnBack.onClick = null;
			view.onClick		= null;
			view.onClickRejectAll   = null;
		}

		public void OnEnd()
		{
		}

		/// <summary>
		/// The guild background is created on Awake and removed on OnDestroy, tying it to this
		/// component's lifetime.
		/// </summary>
		private void Awake()
		{
			Peltevex.Game.Guild.BG.Create();
		}

		private void OnDestroy()
		{
			Peltevex.Game.Guild.BG.Remove();
		}
	}
}
