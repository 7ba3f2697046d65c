/*
 * Shows one upgrade level of a facility as a row. Create loads the prefab, and Setup looks up that
 * level's upgrade entry, wires clicks to onClickItem(fac, level), and classifies the row against
 * the facility's current level to choose which label pair to fill. Setup also rebuilds the effect
 * lines. An animation event from the item animator forwards the row's index through
 * onAnimNextItem, so a caller can chain rows. PlayUpgrade moves the texts between the current and
 * next fields when the facility levels up.
 */
using UnityEngine;
using Peltevex.Sys.UI;
using Peltevex.Http.Facility;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;
using UnityEngine.UI;
using System;


namespace Peltevex.Game.Upgrade
{

	public class ItemView : MonoBehaviour
	{
		public enum LevelType
		{
			None,
			NotOpen,
			Next,
			Current,
			Opened,
		}
		/// <summary>
		/// Receives the facility and this row's level when the row is clicked.
		/// </summary>
		public Action<SCFacility, int> onClickItem;

		public Action<int> onAnimNextItem;


		[SerializeField]
		Button btn;

		[SerializeField]
		Animator animItem;

		[SerializeField]
		Animator animSelect;

		[SerializeField]
		EventReceiver animItemEvent;


		[SerializeField]
		Text txtNextLevelText;

		[SerializeField]
		Text txtNextLevelNum;


		[SerializeField]
		Text txtNowLevelText;

		[SerializeField]
		Text txtNowLevelNum;


		[SerializeField]
		Transform trsRewardRoot;

		int itemLevel;

		int facLevel;

		public int ItemLevel { get { return itemLevel; } }

		public int FacLevel { get { return facLevel; } }



		bool isSelected;


		public static ItemView Create( SCFacility fac, int level, int thisIndex, Transform root )
		{
			ItemView view = Manager.Create<ItemView>( "Prefabs/Upgrade/upgrade_item", root );
			view.Setup( fac, level, thisIndex );
			return view;
		}


		public int GetLevel()
		{
			return itemLevel;
		}



		public void PlayEntryAnim()
		{
			PlayEntryAnim( facLevel, itemLevel );
		}

		public void PlaySelectAnim( bool isSelect )
		{
			// Selecting always fires "entry"; deselecting fires "out" only if the row was
			// selected, first resetting a pending "entry" trigger.
			if( isSelect )
			{
				animSelect.SetTrigger( "entry" );
				isSelected = true;
			}
			else
			{
				if( isSelected )
				{
					animSelect.ResetTrigger( "entry" );
					animSelect.SetTrigger( "out" );
				}
				isSelected = false;
			}
		}


		/// <summary>
		/// The sign of relative picks the change: positive plays "next" and copies the current
		/// number into the next field; zero plays "open" and moves the next number into the current
		/// field; negative only relabels the row as opened.
		/// </summary>
		public void PlayUpgrade( int relative )
		{
			if( relative > 0 )
			{
				animItem.SetTrigger( "next" );
				txtNextLevelText.text = TALVORA.Text.Manager.GetText( "facility_ug_item_next_level" );
				txtNextLevelNum.text = txtNowLevelNum.text;
			}
			else if( relative == 0 )
			{
				animItem.SetTrigger( "open" );
				txtNowLevelText.text = TALVORA.Text.Manager.GetText( "facility_ug_item_current_level" );
				txtNowLevelNum.text = txtNextLevelNum.text;
			}
			else
			{
				txtNowLevelText.text = TALVORA.Text.Manager.GetText( "facility_ug_item_opened" );
			}
		}

		/// <summary>
		/// With nowLevel 3: level 3 is Current, 4 is Next, 2 is Opened and 5 is NotOpen; None is
		/// never returned.
		/// </summary>
		public static LevelType GetLevelType( int nowLevel, int thisItemViewLevel )
		{
			LevelType type;

			if( nowLevel == thisItemViewLevel )
			{
				type = LevelType.Current;
			}
			else if( nowLevel + 1 == thisItemViewLevel )
			{
				type = LevelType.Next;
			}
			else if( nowLevel > thisItemViewLevel )
			{
				type = LevelType.Opened;
			}
			else
			{
				type = LevelType.NotOpen;
			}

			return type;
		}


		public static SCEffect[] GetEffects( SCFacility fac, int level )
		{
			// Returns null when the facility has no upgrade table or no entry for the level.
			if( fac.upgrade == null )
			{
				return null;
			}

			SCFacilityUpgrade ug = Array.Find( fac.upgrade, T => T.level == level );
			if( ug == null )
			{
				return null;
			}

			return ug.effect;
		}


		public void Reload( SCFacility fac, int level, int thisIndex )
		{
			Setup( fac, level, thisIndex );
		}


		void Setup( SCFacility fac, int level, int thisIndex )
		{
			// Without a matching entry, Setup returns before touching any UI, so a stale row keeps
			// its old contents.
			if( fac.upgrade == null )
			{
				return;
			}

			SCFacilityUpgrade ug = Array.Find( fac.upgrade, T => T.level == level );
			if( ug == null )
			{
				return;
			}

			// Old listeners are removed so repeated Reload calls don't stack click handlers.
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener( () => 
			{
				if( onClickItem != null )
				{
					onClickItem( fac, level );
				}
			} );

			LevelType levelType = GetLevelType( fac.level, ug.level );


			itemLevel = level;
			facLevel = fac.level;

			// Next rows fill the next-level pair; other rows fill the current-level pair, and
			// NotOpen rows get an empty label.
			if( levelType == LevelType.Next )
			{
				txtNextLevelNum.text = level.ToString();
				txtNextLevelText.text = TALVORA.Text.Manager.GetText( "facility_ug_item_next_level" );
			}
			else
			{
				txtNowLevelNum.text = level.ToString();
				string txt = string.Empty;
				if( levelType == LevelType.Current )
				{
					txt = TALVORA.Text.Manager.GetText( "facility_ug_item_current_level" );
				}
				else if( levelType == LevelType.Opened )
				{
					txt = TALVORA.Text.Manager.GetText( "facility_ug_item_opened" );
				}
				txtNowLevelText.text = txt;
			}

			SCEffect[] effect = GetEffects( fac, level );
			if( effect != null )
			{
				// Old effect lines are destroyed before rebuilding so Reload doesn't duplicate
				// them; this happens only when effects exist.
				foreach( Transform tr in trsRewardRoot )
				{
					GameObject.Destroy( tr.gameObject );
				}

				foreach( SCEffect e in effect )
				{
					ItemDescView.Create( View.GetUpgradeText( e ), trsRewardRoot, true );
				}
			}


			// The event number is ignored, and the captured thisIndex is reported instead.
			animItemEvent.onEvent = (int action_no) => 
			{
				if( onAnimNextItem != null )
				{
					onAnimNextItem( thisIndex );
				}
			};
		}


		void PlayEntryAnim( int facLevel, int ugLevel )
		{
			LevelType levelType = GetLevelType( facLevel, ugLevel );
			// Next rows use their own entry trigger; all other types share "entry".
			if( levelType == LevelType.Next )
			{
				animItem.SetTrigger( "next_entry" );
			}
			else
			{
				animItem.SetTrigger( "entry" );
			}
		}
	}
}
