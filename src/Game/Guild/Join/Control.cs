/*
 * Runs the guild join confirmation: it opens the Join View, checks whether joining is allowed when
 * OK is pressed, and sends either a free join or a join request. StartControl arms the OK handler
 * and the back key, and StopControl disarms them before each check. Every error path calls
 * StartControl again, so the user can retry. onClosed reports whether a request succeeded.
 */
using System;
using Peltevex.Http.Guild;
using TALVORA.Scene;
using Peltevex.Common;
using Peltevex.Common.UI.Dialog;
using Peltevex.Sys.Chat;

namespace Peltevex.Game.Guild.Join {
public class Control : IBackKey {
	public Action<bool> onClosed;
	View view;
	SCGuildData guild;
	bool isEntry;
	bool isOtherEntry;
	bool enableBack;
	bool success;

	public Control(SCGuildData guild, bool isEntry, bool isOtherEntry) {
		this.guild = guild;
		this.isEntry = isEntry;
		this.isOtherEntry = isOtherEntry;
		view = View.Create(guild);
		view.onClosed = () => {
			if (onClosed != null) {
				onClosed(success);
			}
		};
		StartControl();
	}

	public void OnBackKey() {
		if (!enableBack) {
			return;
		}
		view.Close(-1);
	}

	void StartControl() {
		enableBack = true;
		// The checks run in this order, so a lock message wins over a full guild, and the full
		// check applies only when entry is 0.
		view.onOk = () => {
			StopControl();
			if (Context.IsLock(LockId.Guild)) {
				CreateDialog(TALVORA.Text.Manager.GetText("game_lock_msg"), () => {
					StartControl();
				});
			}
			else if (guild.member_num >= guild.member_max && guild.entry == 0) {
				CreateDialog(TALVORA.Text.Manager.GetText("guild_join_error_msg_full"),
					() => {
						StartControl();
					});
			}
			else if (Static.IsGuild) {
				CreateDialog(
					TALVORA.Text.Manager.GetText("guild_join_error_msg_joined"), () => {
						StartControl();
					});
			}
			else if (isEntry) {
				CreateDialog(
					TALVORA.Text.Manager.GetText("guild_join_error_msg_entry"), () => {
						StartControl();
					});
			}
			else if (guild.entry == 0) {
				// On a null response, input is armed again. On success, chat restarts, and closing
				// the result dialog closes the view with 0.
				var join = new Action(() => {
					var conn = new Connect();
					conn.RequestGuildJoin(guild.id, (res) => {
						if (res != null) {
							success = true;
							CreateDialog(
								TALVORA.Text.Manager.GetText("guild_join_finished_free_msg", guild.name),
								() => { view.Close(0); }
							);

							ChatManager.RestartChat(true);
						}
						else {
							StartControl();
						}
					});
				});
				// The user confirms first only when isOtherEntry is set; button value 1 joins, and
				// any other value re-arms input.
				if (isOtherEntry) {
					new Common.UI.Dialog.Control(null,
						TALVORA.Text.Manager.GetText("guild_join_free_confirm_msg"), null,
						(value) => {
							if (value == 1) {
								join();
							}
							else {
								StartControl();
							}
						}, Size.Auto, Button.OkCancel);
				}
				else {
					join();
				}
			}
			else if (guild.entry == 1) {
				var conn = new Connect();
				conn.RequestGuildOffer(guild.id, (res) => {
					if (res != null) {
						success = true;
						CreateDialog(
							TALVORA.Text.Manager.GetText("guild_join_finished_require_msg", guild.name), () => {
								view.Close(0);
							});
					}
					else {
						view.Close(0);
						StartControl();
					}
				});
			}
		};
	}

	void StopControl() {
		enableBack = false;
		view.onOk = null;
	}

	/// <summary>
	/// The dialog's close button runs callback, so dismissing the message is what resumes the flow.
	/// </summary>
	void CreateDialog(string msg, Action callback) {
		var btn = Button.Close;
		btn.onClick = () => {
			if (callback != null) {
				callback();
			}
		};
		new Common.UI.Dialog.Control(null, msg, null, null, Size.Auto, new[] { btn });
	}
}
}
