/*
 * One cell of the result list. Create instantiates the prefab under a slot, and Setup stores the
 * fusion manager and limit-text flag and hooks the press events. Those events hand callers the
 * cell's current devil. Refresh can run again to rebind the cell to another devil. It reloads the
 * icon, texts, grade, rarity, new badge and restriction state, then fires the entry animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Game.Devil;
using Peltevex.Utility;
using Peltevex.Game.Fusion;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Fusion.Double.FromResult
{
	public class ItemView : MonoBehaviour
	{
		public Action<SCBD> onClick;
		public Action<SCBD> onLongPress;
		
		[SerializeField] private RawImage iconImg;
		[SerializeField] private Animator anim;
		[SerializeField] private Text nameTxt;
		[SerializeField] private Transform newRoot;
		[SerializeField] private Text raceTxt;
		[SerializeField] private Text limitTxt;
		[SerializeField] private Transform gradeRoot;
		[SerializeField] private Transform rarityRoot;
		[SerializeField] private Transform[] viewRoot;
		[SerializeField] private Common.UI.LongPressEvent evt;
		[SerializeField] private Texture dummyTex;
		[SerializeField] private Material normMat;
		[SerializeField] private Material greyMat;
		[SerializeField] private Transform archeRoot;
		[SerializeField] private GameObject restriction;

		/// <summary>
		/// Flipped by each SwitchDisp call. It starts false, so the first Refresh shows viewRoot[0]
		/// and the next shows viewRoot[1].
		/// </summary>
		private bool dispSwitch = false;
		private AlphaMask alphaMask = null;
		private Game.Fusion.Manager fusionMng;
		private SCBD resultDevil;
		private bool isLimitTxt_;

		public static ItemView Create(SCBD resultDevil, Transform contentRoot, Game.Fusion.Manager fmng, bool isLimitTxt)
		{
			var view = Sys.UI.Manager.Create<ItemView>(
					"Prefabs/Fusion/Double/FromResult/from_result_item",
					contentRoot,
					"from_double_from_result");
			view.Setup(resultDevil, fmng, isLimitTxt);
			return view;
		}

		/// <summary>
		/// Also caches the parent AlphaMask that Enable uses, so Enable must not run before the
		/// first SwitchDisp; Refresh keeps that order.
		/// </summary>
		public void SwitchDisp()
		{
			dispSwitch = !dispSwitch;
			if( dispSwitch )
			{
				viewRoot[0].gameObject.SetActive( true );
				viewRoot[1].gameObject.SetActive( false );
			}
			else
			{
				viewRoot[0].gameObject.SetActive( false );
				viewRoot[1].gameObject.SetActive( true );
			}
			alphaMask = GetComponentInParent<AlphaMask> ();
		}
		
		public void Restart ()
		{
			anim.SetTrigger( "stay" );
		}
		
		/// <summary>
		/// Swaps between the normal and grey icon material and reapplies the cached alpha mask to
		/// the icon.
		/// </summary>
		public void Enable ( bool flag )
		{
			iconImg.material = flag ? normMat : greyMat;
			alphaMask.Apply (iconImg.gameObject);
		}
		
		private void DeleteArche ()
		{
			ObjectUtil.destroyChildren(archeRoot);
		}

		/// <summary>
		/// Clearing archeRoot first leaves a single large arche icon however often this runs.
		/// </summary>
		public void SetArche( int arche )
		{
			DeleteArche();
			ArcheView.Create( arche, archeRoot, ArcheView.Size.L );
		}

		private void OnClick ()
		{
			if( this.onClick != null )
			{
				this.onClick( this.resultDevil );
			}
		}
		
		private void OnLongPress ()
		{
			if( this.onLongPress != null )
			{
				this.onLongPress( this.resultDevil );
			}
		}

		public void Refresh(SCBD devil)
		{
			this.resultDevil = devil;

			// The dummy texture replaces any previous devil's icon before the new image is
			// requested.
			iconImg.texture = dummyTex;
			Common.UI.ImageLoader.Request( iconImg, Common.Static.GetImageFilePath( Common.Static.Icon.DevilMedium, devil.img ), null );
			// IllustView.cs実装
			iconImg.GetComponent<IllustView>().Setup (devil);

			nameTxt.text = devil.name;
			
			raceTxt.text = Peltevex.Common.Context.FindDevilRaceName( devil.race );
			
			// Grade and rarity roots are emptied before new views are created, so refreshing a
			// reused cell does not stack them.
			ObjectUtil.destroyChildren( gradeRoot );
			GradeView.Create( gradeRoot, devil.grade );

			ObjectUtil.destroyChildren( rarityRoot );
			RarityView rv = RarityView.Create( devil.rarity, false, rarityRoot );
			rv.Setup (devil.rarity, false);
			
			SwitchDisp();
			
			ObjectUtil.destroyChildren( newRoot );
			if ( fusionMng.isNewDevil( devil.id ) )
			{
                Sys.UI.Manager.Create( "Prefabs/Common/UI/icon_new", newRoot );
			}
			string name;
			// Hidden first so a reused cell drops a badge left by a previous devil; only the limit
			// branches below turn it on again.
			restriction.SetActive(false);
			if ( !fusionMng.isLimit( out name, devil.id ) )
			{
				//結果に一致したデビル
				Enable(true);
			}
			else
			{
				//結果に一致しなかったデビルでリストを逸脱している
				Enable(false);
				// Limit reasons are tested in the order level cap, level, dungeon, and only the
				// first match is shown. If none matches, the icon stays grey with no badge. Text
				// is written only when the cell was created with isLimitTxt.
				if (fusionMng.IsLevelCapLimit(devil.id ))
				{
					restriction.SetActive(true);
					if (isLimitTxt_)
					{
						limitTxt.text = TALVORA.Text.Manager.GetText("fusion_because_limit_level_cap_short") ;
					}
				}
				else if (fusionMng.IsLevelLimit(devil.id))
				{
					SCBD devil_def = Peltevex.Common.Context.FindDevil(devil.id);
					restriction.SetActive(true);
					if (isLimitTxt_)
					{
						// The message takes its number from the devil's master record.
						limitTxt.text = TALVORA.Text.Manager.GetText("fusion_because_limit_level_short",  devil_def.fusion_limit_level.ToString());
					}
				}
				else if (fusionMng.IsDungeonLimit(devil.id))
				{
					SCBD devil_def = Peltevex.Common.Context.FindDevil(devil.id);
					restriction.SetActive(true);
					if (isLimitTxt_)
					{
						limitTxt.text = TALVORA.Text.Manager.GetText("fusion_because_limit_dungeon_short", devil_def.fusion_limit_str);
					}
				}
			}
			
			anim.SetTrigger( "entry" );
		}

		private void Setup ( SCBD devil, Game.Fusion.Manager fmng, bool isLimitTxt)
		{
			fusionMng = fmng;
			isLimitTxt_ = isLimitTxt;

			// Listeners are added once per created cell and Refresh alone rebinds the devil, so a
			// second Setup would register each handler twice.
			evt.onClick.AddListener(new UnityEngine.Events.UnityAction(OnClick));
			evt.onLongPress.AddListener(new UnityEngine.Events.UnityAction(OnLongPress));
			
			Refresh(devil);
		}
	}
}
