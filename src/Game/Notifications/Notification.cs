/*
 * Builds one home-screen notification button from a prefab and fills it from a server notification
 * record. Create picks the timed prefab when the record has an end time, then SetUp writes the
 * value or text for the notification type, loads the icon, draws the first countdown, applies the
 * event colours and sets whether the button is clickable. Clicking toggles a message balloon: the
 * first click calls onClicked and opens it, and the next click closes it. The countdown only
 * changes when a caller invokes SetTime again.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Peltevex.Game.Notifications
{
	public class Notification : MonoBehaviour 
	{
		public Action onClicked;

		[SerializeField] Button				button				= null;
		[SerializeField] RawImage			rimg				= null;
		[SerializeField] Text				icon_exp			= null;
		[SerializeField] Text				txt_value			= null;
		[SerializeField] Transform			balloon_trs			= null;
		[SerializeField] Text				txt_day_value		= null;
		[SerializeField] Text				txt_hhmm			= null;
		[SerializeField] Text				txt_sec				= null;
		[SerializeField] GameObject			go_inactive			= null;
		[SerializeField] UiEffect.GradientColor	img_base		= null;
		[SerializeField] Color				base_color_event_top	= default(Color);
		[SerializeField] Color				base_color_event_bottom = default(Color);
		[SerializeField] Color				base_color_event_left	= default(Color);
		[SerializeField] Color				base_color_event_right	= default(Color);
		[SerializeField] Color				text_color_event	= default(Color);
		[SerializeField] Color				image_color_event	= default(Color);
		/// <summary>
		/// Non-null only while a balloon is open, so BtnEvent uses it to decide between opening and
		/// closing.
		/// </summary>
		BalloonView                         balloonView			= null;
        string                              group               = string.Empty;
		Peltevex.Http.Notification.SCNotification data			= null;
		/// <summary>
		/// Stays 0 for records without an end time, which makes SetTime skip every refresh after
		/// the first.
		/// </summary>
		long                                end_ts              = 0;

		public static Notification Create( Transform trs, Peltevex.Http.Notification.SCNotification data, string group, bool is_click = true) 
		{
			// A non-zero end_ts selects the "_time" prefab variant, which is the one SetUp later
			// fills with a countdown.
			string path = "Prefabs/Notification/btn_notification";
			if(data.end_ts != 0)
			{
				path += "_time";
			}
			Notification view	= Peltevex.Sys.UI.Manager.Create<Notification>(path, trs, group, null);
			// When the UI manager returns null, nothing is set up and the caller gets null.
			if( view != null ) 
			{
                view.SetUp(data, group, is_click);
			}
			return view;
		}

		/// <summary>
		/// is_first forces one update even for inactive records. Later calls update only while the
		/// record is active and has an end time. The remaining time is end_ts minus the client
		/// clock. Exactly one of the three text fields gets a value and the other two are cleared.
		/// The day format is used when IsRestTimeOneDay holds, HH:MM when IsRestTimeOneMin holds,
		/// and otherwise a localized seconds string.
		/// </summary>
		public void SetTime(bool is_first = false)
		{
            if( ( end_ts != 0 && data.is_active )
			|| is_first )
            {
                long   sec = end_ts - TALVORA.Common.Time.Manager.clientTime;

                if(Peltevex.Common.Static.IsRestTimeOneDay(sec))
                {
                    txt_hhmm.text = string.Empty;
                    txt_sec.text = string.Empty;
                    txt_day_value.text = Peltevex.Common.Static.RestTimeToString(sec, Peltevex.Common.Static.TimeFormat.D);
                }
                else if(Peltevex.Common.Static.IsRestTimeOneMin(sec))
                {
                    txt_day_value.text = string.Empty;
                    txt_sec.text = string.Empty;
                    txt_hhmm.text = Peltevex.Common.Static.RestTimeToString(sec, Peltevex.Common.Static.TimeFormat.HHMM);
                }
                else
                {
                    txt_day_value.text = string.Empty;
                    txt_hhmm.text = string.Empty;
                    txt_sec.text = TALVORA.Text.Manager.GetText("home_notification_sec", Peltevex.Common.Static.RestTimeToString(sec, Peltevex.Common.Static.TimeFormat.SS));
                }
            }
		}

		void SetUp( Peltevex.Http.Notification.SCNotification data, string group, bool is_click )
		{
			this.data = data;
            this.group = group;
            // SetUp runs once per view, from Create, so the button gets a single listener.
            button.onClick.AddListener(() => BtnEvent() );

			// Value-type notifications show the number with a localized suffix, and open/free
			// types show a fixed localized word. Types not listed leave txt_value as the prefab
			// has it.
			switch( data.type )
			{
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_EXP_BOOSTER:
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_GOLD_BOOSTER:
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAGATAMA_ENHANCE:
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_AWAKEN_MATERIAL_DROP_UP:
	            {
					SetValue( data.value );
				}
				break;
                
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_SECRET_QUEST_OPEN:
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAGATAMA_DISCOUNT:
                {
                    SetValue( data.value );
                }
                break;

                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_PVP_COIN_UP:
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_GD_STAMINA_UP:
                {
                    SetValue( data.value );
                }
                break;
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_EXP_UP:
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_GOLD_UP:
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAG_UP:
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_TALK_OPEN_UP:
                {
                    SetValue( data.value );
                }
                break;
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_SIGNAL_SCANNER:
	            {
					SetText( TALVORA.Text.Manager.GetText( "home_notification_open" ) );
				}
				break;

				case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_ALL_AWAKEN_QUEST_OPEN:
                {
					SetText( TALVORA.Text.Manager.GetText( "home_notification_open" ) );
				}
				break;

				case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAGATAMA_FREE:
	            {
					SetText( TALVORA.Text.Manager.GetText( "home_notification_free" ));
				}
				break;
                case Peltevex.Server.Define.Game.NOTIFICATION_TYPE_MAGATAMA_RELEASE:
                {
                    SetText( TALVORA.Text.Manager.GetText( "home_notification_free" ));
                }
                break;
        }

            // The two EXP types use the built-in text icon. Every other type turns on the raw
            // image and asks the loader for the icon file named by data.img.
            if (data.type == Peltevex.Server.Define.Game.NOTIFICATION_TYPE_EXP_UP
             || data.type == Peltevex.Server.Define.Game.NOTIFICATION_TYPE_EXP_BOOSTER)
            {
                rimg.gameObject.SetActive(false);
                icon_exp.gameObject.SetActive(true);
            }
            else
            {
                rimg.gameObject.SetActive(true);
                Peltevex.Common.UI.ImageLoader.Request(rimg, Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.Notification, data.img));
                icon_exp.gameObject.SetActive(false);
            }
            // end_ts is copied only here, so a record without an end time keeps the field at 0.
            if(data.end_ts != 0)
            {
				end_ts = data.end_ts;
                SetTime(true);
            }
        
			if( go_inactive != null )
			{
				go_inactive.SetActive(!data.is_active);
			}

			if( data.is_event )
			{
				SetEventColor();
			}
            // Disabling the button blocks clicks, and also muting its ButtonSE component keeps a
            // non-clickable notification from playing the button sound.
            button.enabled = is_click;
            if(is_click == false)
            {
                Peltevex.Common.UI.ButtonSE btnSE = button.GetComponent<Peltevex.Common.UI.ButtonSE>();
                if (btnSE != null)
                {
                    btnSE.enable = false;
                }
            }
        }

		void SetValue( int value )
		{
			// For example, a value of 20 becomes "20" followed by the localized
			// home_notification_per text.
			txt_value.text = value + TALVORA.Text.Manager.GetText( "home_notification_per" );
		}

		void SetText( string text )
		{
			txt_value.text = text;
		}

		/// <summary>
		/// Applies the event palette to the four gradient corners, to all four text fields and to
		/// both icon graphics.
		/// </summary>
		void SetEventColor()
		{
			img_base.colorTop = base_color_event_top;
			img_base.colorBottom = base_color_event_bottom;
			img_base.colorLeft = base_color_event_left;
			img_base.colorRight = base_color_event_right;
			
			txt_day_value.color = text_color_event;
			txt_hhmm.color = text_color_event;
			txt_sec.color = text_color_event;
			txt_value.color = text_color_event;
			icon_exp.color = image_color_event;
			rimg.color = image_color_event;
		}
		
		void CreateBalloon( Peltevex.Http.Notification.SCNotification data )
        {
	        string msg = data.message;
			// For the pack-effect type, a remaining-time line is added to the message. Its format
			// includes days when IsRestTimeOneDay holds. The time is computed once, when the
			// balloon opens, and is not refreshed afterwards.
			if(	data.type == Peltevex.Server.Define.Game.NOTIFICATION_TYPE_PACK_EFFECT )
			{
				long   sec = end_ts - TALVORA.Common.Time.Manager.clientTime;
				string msgTime = string.Empty;

                if(Peltevex.Common.Static.IsRestTimeOneDay(sec))
                {
                    msgTime = Peltevex.Common.Static.RestTimeToString(sec, Peltevex.Common.Static.TimeFormat.DHHMMSS);
                }
                else
                {
                    msgTime = Peltevex.Common.Static.RestTimeToString(sec, Peltevex.Common.Static.TimeFormat.HHMMSS);
                }
				msg = msg + "\n" + msgTime;
			}
			// The second argument is false only for the pack-effect type.
			balloonView = BalloonView.Create(balloon_trs, !(data.type == Peltevex.Server.Define.Game.NOTIFICATION_TYPE_PACK_EFFECT), msg, group);
		}

		public void DestroyBalloon()
		{
			if(balloonView != null)
			{
				// The reference is cleared after end() so the next click opens a new balloon
				// instead of closing again.
				balloonView.end();
				balloonView = null;
			}
		}

		void BtnEvent()
		{
			if (balloonView != null) 
			{
				DestroyBalloon();
			} 
			else 
			{
				// onClicked fires only on the click that opens the balloon, not on the click that
				// closes it.
				if (onClicked != null)
					onClicked();

				CreateBalloon(data);
			}
        }
	}
}
