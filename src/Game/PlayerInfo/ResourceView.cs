/*
 * Builds a row of ResourceItem counters for one of several prefab-defined layouts and keeps them
 * in step with the player model. Each static factory instantiates the same prefab and calls one
 * setup variant. That variant picks anchor transforms and calls SetupItem, which reads the current
 * value from Model and appends the new item to items. Every setup variant registers OnChanged with
 * Model, and OnDestroy removes it. OnChanged either refreshes every item from a user snapshot, or
 * starts a ResourceViewAnim toward one item and sets that item's count target when the animation
 * calls back. SetPopup and EndPopup keep at most one add-value popup per slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Peltevex.Http;
using Peltevex.Common;
using TALVORA.uGUI;

namespace Peltevex.Game.PlayerInfo
{
	public class ResourceView : MonoBehaviour 
	{
		/// <summary>
		/// Slots in popup_view: Gold popups use slot 0 and Ticket popups use slot 1.
		/// </summary>
		private const int POP_IDX_MACCA = 0;
		private const int POP_IDX_TICKET = 1;
		/// <summary>
		/// Setup maps each value to a serialized layout. Single and any value it does not list fall
		/// back to trs_normal.
		/// </summary>
		public enum TrsType
		{
			Normal = 0,
			Map = 1,
			MapBtn =2,
			Pvp = 3,
			DevilBuster = 4,
			Park = 5,
			RecoverAP = 6,
			RecoverPP = 7,
			PresentRecover = 8,
			Present = 9,
			Item = 10,
			Shop = 11,
			Facility = 12,
			DailyShop = 13,
            Single = 14,
            Result = 15,
            Continue = 16,
            Offer = 17,
            GateDungeon = 18
        }

		public enum SaleType
		{
			Karma = 0,
			Macca = 1,
			ALL
		}

		/// <summary>
		/// Filled in creation order by SetupItem. Lookups by type take the first match, except
		/// StaminaPopup, which keeps the last.
		/// </summary>
		private List<ResourceItem> items = new List<ResourceItem>();
		[Serializable]
		public class TrsResources
		{
			public Transform trs_ap;  
			public Transform trs_pp;  
			public Transform trs_dp;  
			public Transform trs_macca;  
			public Transform trs_mag;  
			public Transform trs_gem;
			public Transform trs_gem_single_lock;
			public Transform trs_gem_all_lock;
			public Transform trs_fame;  
			public Transform trs_karma;  
			public Transform trs_reward;  
			public Transform trs_any;  
		}
		[SerializeField]
		private TrsResources trs_normal;
		[SerializeField]
		private TrsResources trs_map;
		[SerializeField]
		private TrsResources trs_map_btn;
		[SerializeField]
		private TrsResources trs_pvp;
		[SerializeField]
		private TrsResources trs_devil_buster;
		[SerializeField]
		private TrsResources trs_park;
		[SerializeField]
		private TrsResources trs_recover_ap;
		[SerializeField]
		private TrsResources trs_recover_pp;
		[SerializeField]
		private TrsResources trs_present_recover;
		[SerializeField]
		private TrsResources trs_present;
		[SerializeField]
		private TrsResources trs_item;
		[SerializeField]
		private TrsResources trs_confirm;
		[SerializeField]
		private TrsResources trs_confirm_sale;
		[SerializeField]
		private TrsResources trs_shop;
		[SerializeField]
		private TrsResources trs_facility;
		[SerializeField]
		private TrsResources trs_daily_shop;
        [SerializeField]
        private TrsResources trs_single;
        [SerializeField]
        private TrsResources trs_result;
        [SerializeField]
        private TrsResources trs_continue;
        [SerializeField]
        private TrsResources trs_offer;
    	[SerializeField]
		private TrsResources trs_gate_dungeon;
        /// <summary>
        /// Two popup slots indexed by the POP_IDX constants; an entry is null when no popup is
        /// active.
        /// </summary>
        ResourceViewAnim[] popup_view = new ResourceViewAnim[2];
		/// <summary>
		/// Set only by the Free-resource SetupSingle. resourceName_ is also passed to every item
		/// SetupItem creates, and it stays empty for the other setups.
		/// </summary>
		int resourceNum_ = 0;
		private string resourceName_ = string.Empty;

		/// <summary>
		/// Passing is_cp as false leaves out the CP counter even when the layout has a gem anchor.
		/// </summary>
		public static ResourceView Create(TrsType trs_type, Transform trs_root, Layer layer = Layer.Overlay, bool is_cp = true)
		{
			var view = Sys.UI.Manager.Create<ResourceView>("Prefabs/Common/UI/player_resource", trs_root, null, null, layer, false);
			view.Setup(trs_type, is_cp);

			return view;
		}

        public static ResourceView CreateSingle(ResourceType set_res, Transform trs_root, Layer layer = Layer.Overlay)
        {
            var obj = Sys.UI.Manager.Create<ResourceView>("Prefabs/Common/UI/player_resource", trs_root, null, null, layer, false);
            obj.SetupSingle(set_res);

            return obj;
        }

		public static ResourceView CreateDialog(ResourceType set_res, Transform trs_root, Layer layer = Layer.Overlay)
		{
			var obj = Sys.UI.Manager.Create<ResourceView>("Prefabs/Common/UI/player_resource", trs_root, null, null, layer, false);
			obj.SetupConfirm(set_res);

			return obj;
		}

        public static ResourceView CreateDialogSale(SaleType sale_type, Transform trs_root, Layer layer = Layer.Overlay)
        {
            var obj = Sys.UI.Manager.Create<ResourceView>("Prefabs/Common/UI/player_resource", trs_root, null, null, layer, false);
            obj.SetupConfirmSale(sale_type);

            return obj;
        }
		/// <summary>
		/// Shows an arbitrary resource: the name becomes the icon path and the number is shown as
		/// given.
		/// </summary>
		public static ResourceView CreateSingle(string resourceName, int resourceNum, Transform trs_root, Layer layer = Layer.Overlay)
		{
			var obj = Sys.UI.Manager.Create<ResourceView>("Prefabs/Common/UI/player_resource", trs_root, null, null, layer, false);
			obj.SetupSingle(resourceName, resourceNum);

			return obj;
		}
		public void OnEntry()
		{
		}

		/// <summary>
		/// Replays the entry animation on each item, skipping entries whose objects have been
		/// destroyed.
		/// </summary>
		public void OnRestart()
		{
			for(int i = 0; i < items.Count; ++i)
			{
				if (items[i] != null)
				{
					items[i].OnRestart();
				}
			}
		}

		public void OnOut()
		{
		}

		/// <summary>
		/// Value types not listed fall back to Gold. Both outputs stay null if no item of that type
		/// exists. The popup root returned here is the item's own transform, not its TrsPopup.
		/// </summary>
		public void GetTargetRoot(Model.ValueType valueType, out Transform targetEffectRoot, out Transform targetPopupRoot)
		{
			targetEffectRoot = null;
			targetPopupRoot = null;
			var type = ResourceType.Gold;
			switch(valueType)
			{
				case Model.ValueType.MACCA:
					type = ResourceType.Gold;
					break;
				case Model.ValueType.MAGNETITE:
					type = ResourceType.Mag;
					break;
				case Model.ValueType.CP:
					type = ResourceType.CP;
					break;
				case Model.ValueType.FAME:
					type = ResourceType.Fame;
					break;
			}
			ResourceItem popup_item  = null;
			for(int i = 0; i < items.Count; ++i)
			{
				if(items[i].Type == type)
				{
					popup_item = items[i];
					break;
				}
			}
			if(popup_item == null)
			{
				return;
			}
			targetEffectRoot = popup_item.TrsEffectTarget;
			targetPopupRoot = popup_item.transform;
		}
		
		public void StaminaPopup(ResourceType type, int value)
		{
			ResourceItem popup_item  = null;
			// There is no break here, so if several items share the type, the last one gets the
			// popup.
			for(int i = 0; i < items.Count; ++i)
			{
				if(items[i].Type == type)
				{
					popup_item = items[i];
				}
			}
			if(popup_item != null)
			{
				popup_item.PopupAp(value);
			}else{
				return;
			}
		}

		/// <summary>
		/// Example: SetPopup(MACCA, 100) creates a popup at the Gold item's TrsPopup, and a later
		/// SetPopup(MACCA, 50) adds 50 to that same popup. Without a Gold item, nothing happens and
		/// the slot stays empty.
		/// </summary>
		public void SetPopup(Model.ValueType valueType, int add_value)
		{
			ResourceType type;
			int popup_idx;
			switch(valueType)
			{
				case Model.ValueType.MACCA:
				default:
					type = ResourceType.Gold;
					popup_idx = POP_IDX_MACCA;
					break;
				case Model.ValueType.TICKET:
					type = ResourceType.Ticket;
					popup_idx = POP_IDX_TICKET;
					break;
			}
			ResourceItem popup_view = null;
			for(int i = 0; i < items.Count; ++i)
			{
				if(items[i].Type == type)
				{
					popup_view = items[i];
					break;
				}
			}

			if(popup_view != null)
			{
				if(this.popup_view[popup_idx]  != null)
				{
					this.popup_view[popup_idx].AddPopup(add_value);
				}else{
					this.popup_view[popup_idx] = ResourceViewAnim.CreatePopup(valueType, popup_view.TrsPopup, add_value);
				}
			}
		}

		/// <summary>
		/// Clearing the slot after OutPopup lets the next SetPopup for this type create a fresh
		/// popup.
		/// </summary>
		public void EndPopup(Model.ValueType valueType)
		{
			int popup_idx;
			switch(valueType)
			{
				case Model.ValueType.MACCA:
				default:
					popup_idx = POP_IDX_MACCA;
					break;
				case Model.ValueType.TICKET:
					popup_idx = POP_IDX_TICKET;
					break;
			}

			if(popup_view[popup_idx] != null)
			{
				popup_view[popup_idx].OutPopup();
				popup_view[popup_idx] = null;
			}
		}

        /// <summary>
        /// Items are added in a fixed order: the recovery item for the recover layouts, then
        /// stamina, then Gold, Mag, CP, Fame, Reward and Ticket. The layout must not be null,
        /// because its fields are read directly.
        /// </summary>
        void Setup(TrsType trs_type, bool is_cp)
		{
			TrsResources trs = null;
			switch(trs_type)
			{
				case TrsType.Normal:
				default:
					trs = trs_normal;
					break;
				case TrsType.Map:
					trs = trs_map;
					break;
				case TrsType.MapBtn:
					trs = trs_map_btn;
					break;
				case TrsType.Pvp:
					trs = trs_pvp;
					break;
				case TrsType.DevilBuster:
					trs = trs_devil_buster;
					break;
				case TrsType.Park:
					trs = trs_park;
					break;
				case TrsType.RecoverAP:
					trs = trs_recover_ap;
					if (trs.trs_any != null)
					{
                        SetupItem(ResourceType.ApRecover, trs.trs_any);
					}
					break;
				case TrsType.RecoverPP:
					trs = trs_recover_pp;
					if (trs.trs_any != null)
					{
						SetupItem(ResourceType.PpRecover, trs.trs_any);
					}
					break;
				case TrsType.PresentRecover:
					trs = trs_present_recover;
					break;
				case TrsType.Present:
					trs = trs_present;
					break;
				case TrsType.Item:
					trs = trs_item;
					break;
				case TrsType.Shop:
					trs = trs_shop;
					break;
				case TrsType.Facility:
					trs = trs_facility;
					break;
				case TrsType.DailyShop:
					trs = trs_daily_shop;
					break;
				case TrsType.Result:
					trs = trs_result;
					break;
				case TrsType.Continue:
					trs = trs_continue;
					break;
				case TrsType.Offer:
					trs = trs_offer;
					break;
				case TrsType.GateDungeon:
					trs = trs_gate_dungeon;
					break;
			}

			SetupStaminaTrs(trs_type, trs);

			if (trs.trs_macca != null)
			{
				SetupItem(ResourceType.Gold, trs.trs_macca);
			}
			if (trs.trs_mag != null)
			{
				SetupItem(ResourceType.Mag, trs.trs_mag);
			}
			// Example: with only PVP locked and a single-lock anchor present, CP goes to
			// trs_gem_single_lock. With both menus locked, it goes to trs_gem_all_lock if that
			// anchor exists.
			if (trs.trs_gem != null && is_cp)
			{
				if (trs.trs_gem_all_lock != null && Context.IsLock(Server.Define.LockMenu.PVP) && Context.IsLock(Server.Define.LockMenu.GATE_DUNGEON))
				{
					SetupItem(ResourceType.CP, trs.trs_gem_all_lock);
				}
				else if (trs.trs_gem_single_lock != null && (Context.IsLock(Server.Define.LockMenu.PVP) || Context.IsLock(Server.Define.LockMenu.GATE_DUNGEON)))
				{
					SetupItem(ResourceType.CP, trs.trs_gem_single_lock);
				}
				else
				{
					SetupItem(ResourceType.CP, trs.trs_gem);
				}
			}
			if (trs.trs_fame != null)
			{
				SetupItem(ResourceType.Fame, trs.trs_fame);
			}
			if (trs.trs_reward != null)
			{
				SetupItem(ResourceType.Reward, trs.trs_reward);
			}
			if (trs.trs_karma != null)
			{				
				SetupItem(ResourceType.Ticket, trs.trs_karma);
			}

			Model.AddChangedListener(OnChanged);
		}

		/// <summary>
		/// Stamina counters shift into lower anchors to fill slots freed by locked menus. A return
		/// here ends only the stamina placement, and Setup continues with the other resources.
		/// </summary>
		void SetupStaminaTrs(TrsType trs_type, TrsResources roots)
		{
			bool show_pp = false;
			if (trs_type == TrsType.Normal)
			{
				//dp
				if (roots.trs_dp != null)
				{
					// Normal layout traces. Both menus unlocked gives DP, PvP and AP in their own
					// anchors. Gate locked only puts PvP in the dp anchor and AP in the pp anchor.
					// Both locked puts AP in the dp anchor. PVP locked only puts DP in the dp
					// anchor and AP in the pp anchor.
					if (Context.IsLock(Server.Define.LockMenu.GATE_DUNGEON))
					{
						if (Context.IsLock(Server.Define.LockMenu.PVP))
						{
							SetupItem(ResourceType.AP, roots.trs_dp);
							return;
						}
						else
						{
							SetupItem(ResourceType.PvP, roots.trs_dp);
							show_pp = true;
						}
					}
					else
					{
						SetupItem(ResourceType.DP, roots.trs_dp);
					}
                }

                //pp
                if (roots.trs_pp != null)
				{
					if (!show_pp && !Context.IsLock(Server.Define.LockMenu.PVP))
					{
						SetupItem(ResourceType.PvP, roots.trs_pp);
					}
					else
					{
						SetupItem(ResourceType.AP, roots.trs_pp);
                        return;
                    }
                }
				
				//ap
                if(roots.trs_ap != null)
				{
					SetupItem(ResourceType.AP, roots.trs_ap);
				}
            }
            else
            {
                //dp
                if (roots.trs_dp != null && !Context.IsLock(Server.Define.LockMenu.GATE_DUNGEON))
				{
					var trs = roots.trs_dp;
					//ロック分ずらす
					if (Context.IsLock(Server.Define.LockMenu.PVP))
					{
						trs = roots.trs_pp;
					}

					SetupItem(ResourceType.DP, trs);
				}
				//pp
                if (roots.trs_pp != null && !Context.IsLock(Server.Define.LockMenu.PVP))
				{
					SetupItem(ResourceType.PvP, roots.trs_pp);
				}
				//ap
                if(roots.trs_ap != null)
				{
					SetupItem(ResourceType.AP, roots.trs_ap);
				}
            }
        }

        /// <summary>
        /// Uses trs_single.trs_any without a null check, so that anchor must be set in the prefab.
        /// </summary>
        void SetupSingle(ResourceType set_res)
        {
            SetupItem(set_res, trs_single.trs_any);

            Model.AddChangedListener(OnChanged);
        }


		void SetupSingle(string resourceName, int resourceNum)
		{
			resourceName_ = resourceName;
			resourceNum_ = resourceNum;
			SetupItem(ResourceType.Free, trs_single.trs_any);

			Model.AddChangedListener(OnChanged);
		}

		void SetupConfirm(ResourceType set_res)
		{
			SetupItem(set_res, trs_confirm.trs_any);

			Model.AddChangedListener(OnChanged);
		}

        /// <summary>
        /// ALL creates two items, Ticket then Gold, in their own anchors.
        /// </summary>
        void SetupConfirmSale(SaleType sale_type)
        {
			switch(sale_type)
            {
				case SaleType.Karma:
					SetupItem(ResourceType.Ticket, trs_confirm_sale.trs_karma);
					break;
				case SaleType.Macca:
        			SetupItem (ResourceType.Gold, trs_confirm_sale.trs_macca);
					break;
        		case SaleType.ALL:
		        	SetupItem(ResourceType.Ticket, trs_confirm_sale.trs_karma);
        			SetupItem (ResourceType.Gold, trs_confirm_sale.trs_macca);
					break;
        	}
            Model.AddChangedListener(OnChanged);
        }

		/// <summary>
		/// Setups the item.
		/// </summary>
		void SetupItem(ResourceType type, Transform trs)
		{
			// Types not listed use the generic prefab and a value of -1. Only stamina types get a
			// max, so only they show "num/max" text; all others count up.
			string item_path = "Prefabs/Common/UI/player_resource_other";
			int num = -1;
			int num_max = -1;

			switch (type) {
			case ResourceType.AP:
				item_path = "Prefabs/Common/UI/player_resource_ap";
				num = Model.AP;
                num_max = Model.User.apmx;
				break;
			case ResourceType.PvP:
				item_path = "Prefabs/Common/UI/player_resource_pvp";
				num = Model.Pp;
				num_max = Model.User.ppmx;
				break;
			case ResourceType.DP:
				item_path = "Prefabs/Common/UI/player_resource_dp";
				num = Model.Dp;
				num_max = Model.User.dpmx;
				break;
            case ResourceType.CP:
                num = Model.CP;
                break;
			case ResourceType.Gold:
                num = Model.Macca;
                break;
			case ResourceType.Mag:
                num = Model.Mag;
                break;
			case ResourceType.Reward:
				num = Model.Pvp_pt;
				break;
			case ResourceType.Fame:
				num = Model.Fame;
				break;
			case ResourceType.Ticket:
				// Ticket is capped at 99999999 here; other values are shown as Model returns them.
				num = CheckMax(Model.Ticket);
				break;
			case ResourceType.ApRecover:
				num = Model.Ap_item;
				break;
			case ResourceType.PpRecover:
				num = Model.Pp_item;
				break;
			case ResourceType.DpRecover:
				num = Model.Pp_item;
				break;
			case ResourceType.Free:
				num = resourceNum_;
				break;
			default:
				break;				
			}
			items.Add(ResourceItem.Create(trs, item_path, type, num, num_max, resourceName_));
		}

		/// <summary>
		/// 変更イベント.
		/// </summary>
		/// <param name="user">User.</param>
		/// <param name="param">値増減パラメータ.</param>	
		void OnChanged(Peltevex.Http.User.SCUser user, Model.ChangedParam param)
		{
			// With no change parameter, every item is refreshed from the user snapshot. Stamina
			// values are capped at 9999, and every value is then capped at 99999999; for example,
			// an ap of 12000 shows as 9999. Ticket is read from Model rather than from user.
			if (param == null) //ステータスのみ変更時
			{
				int num = -1;
				int num_max = -1;
				for(int i = 0; i < items.Count; ++i)
				{
					if (items[i] != null)
					{
						switch(items[i].Type)
						{
							case ResourceType.AP:
								num = CheckStamina(user.ap);
								num_max = user.apmx;
								break;
							case ResourceType.PvP:
								num = CheckStamina(user.pp);
								num_max = user.ppmx;
								break;
							case ResourceType.DP:
								num = CheckStamina(user.dp);
								num_max = user.dpmx;
								break;
							case ResourceType.CP:
								num = user.cp;
								num_max = -1;
								break;
							case ResourceType.Gold:
								num = user.mc;
								num_max = -1;
								break;
							case ResourceType.Mag:
								num = user.mg;
								num_max = -1;
								break;
							case ResourceType.Reward:
								num = user.pvppt;
								num_max = -1;
								break;
							case ResourceType.Fame:
								num = user.fame;
								num_max = -1;
								break;
							case ResourceType.Ticket:
                                num = Model.Ticket;
								num_max = -1;
								break;
							case ResourceType.ApRecover:
								num = user.ap_itm;
								num_max = -1;
								break;
							case ResourceType.PpRecover:
								num = user.pp_itm;
								num_max = -1;
								break;
							case ResourceType.DpRecover:
								num = user.dp_itm;
								num_max = -1;
								break;
							case ResourceType.Free:
								num = resourceNum_;
								num_max = -1;
								break;
							default:
								break;
						}
						items[i].Refresh(CheckMax(num), num_max);
					}
				}
			}
			else
			{
				// With a change parameter, the animation flies toward the matching item, and value
				// types not listed default to Gold. Its callback points the item's CountUp at the
				// user's new total, so the number counts up when the animation arrives.
				Transform eff_target = null;
				Transform popup  = null;
				var type = ResourceType.Gold;
				switch(param.valueType)
				{
					case Model.ValueType.MACCA:
						type = ResourceType.Gold;
						break;
					case Model.ValueType.MAGNETITE:
						type = ResourceType.Mag;
						break;
					case Model.ValueType.CP:
						type = ResourceType.CP;
						break;
					case Model.ValueType.FAME:
						type = ResourceType.Fame;
						break;
				}
				ResourceItem popup_item  = null;
				for(int i = 0; i < items.Count; ++i)
				{
					if(items[i].Type == type)
					{
						popup_item = items[i];
						break;
					}
				}
				if(popup_item != null)
				{
					eff_target = popup_item.TrsEffectTarget;
					popup = popup_item.TrsPopup;
					ResourceViewAnim.Create(param.valueType, popup,  param.trsEffectRoot, param.trsStart, eff_target, param.addValue, delegate(Model.ValueType value_type, int addValue)
					{
						switch(value_type)
						{
							case Model.ValueType.MACCA:
								popup_item.Count.SetTarget(user.mc);
								popup_item.OnAdd(param.addValue);
								break;
							case Model.ValueType.MAGNETITE:
								popup_item.Count.SetTarget(user.mg);
								popup_item.OnAdd(param.addValue);
								break;
							case Model.ValueType.CP:
								popup_item.Count.SetTarget(user.cp);
								popup_item.OnAdd(param.addValue);
								break;
							case Model.ValueType.FAME:
								popup_item.Count.SetTarget(user.fame);
								popup_item.OnAdd(param.addValue);
								break;
						}
					}, param.animFinish);
				}
			}
		}

		/// <summary>
		/// Caps a stamina value at 9999; for example, 12000 becomes 9999.
		/// </summary>
		private int CheckStamina(int res)
		{
			return res > 9999 ? 9999 : res;
		}
		/// <summary>
		/// Caps a value at 99999999; for example, 123456789 becomes 99999999.
		/// </summary>
		private int CheckMax(int res)
		{
			return res > 99999999 ? 99999999 : res;
		}

		void OnDestroy()
		{
			// Every setup variant adds this listener, so removing it here stops Model from calling
			// back into a destroyed view.
			Model.RemoveChangedListener(OnChanged);
		}
	}
}
