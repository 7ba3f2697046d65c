/*
 * Holds the current player's state in static fields: one SCUser, a separate ticket count and an
 * array of awake items. Setup installs a server SCUser. The Set, Add, Sub and Recover methods then
 * change its fields and floor most values at zero. AP, PP and DP changes are also forwarded to
 * Push. Most of these methods then notify every handler added with AddChangedListener. Read
 * properties cap values at STAMINA_MAX or RES_MAX without changing what is stored. Awake item
 * updates, UpdateUser, UpdateUserID, SetFriendMax and SetPvpCoin write silently.
 */
using Peltevex.Http.Item;
using Peltevex.Http.Prize;
using Peltevex.Http.User;
using Peltevex.Sys.UI;
using UnityEngine;

namespace Peltevex.Game.PlayerInfo 
{
	// 所持プレイヤー情報を扱う.
	// スタミナ数値の変更・SystemDataから取得する場合は本クラスにて行う
	public class Model 
	{
		// 変更通知パラメータ.
		//////////////////////////////
		public class ChangedParam
		{
			/// <summary>
			/// Which resource a count-up refers to; in this class only the ReloadValue methods set
			/// it, passing MACCA, MAGNETITE, CP or FAME.
			/// </summary>
			public ValueType                valueType;
			/// <summary>
			/// Start point and effect parent are passed through unchanged from the ReloadValue
			/// caller; this class never reads them.
			/// </summary>
			public Transform                trsStart;
			public Transform                trsEffectRoot;
			/// <summary>
			/// Positive difference between the new server value and the previously stored one, e.g.
			/// 250 - 100 = 150.
			/// </summary>
			public int                      addValue;
			/// <summary>
			/// Optional callback carried to listeners; this class stores it but never invokes it.
			/// </summary>
			public System.Action            animFinish;

			public ChangedParam() {}

			public ChangedParam(ValueType valueType_, int addValue_, Transform trsStart_, Transform trsEffectRoot_, System.Action animFinish_=null) 
			{
				valueType       = valueType_;
				addValue        = addValue_;
				trsStart        = trsStart_;
				trsEffectRoot   = trsEffectRoot_;
				animFinish      = animFinish_;
			}
		}		
		
		//////////////////////////////
		public enum ValueType
		{
			CP,			// 魔晶石
			MACCA,		// マッカ
			MAGNETITE,	// 魔石
			TICKET,		// 進化チケット
			FAME,		// 名声値

		}
		
		// スタミナの最大値
		public const int STAMINA_MAX = 9999;	
		// 魔石/マッカ/魔晶石の最大値
		public const int RES_MAX = 99999999;
				
		// 変更通知用アクション
		static System.Action< SCUser, ChangedParam > onChanged;
		
		// プレイヤー
		private static SCUser user = new SCUser();

		// 進化チケット
		static int ticket;

		// 覚醒素材
		static SCItem[] awakeItems;
		
		/// <summary>
		/// Returns the held SCUser object itself, so field writes made through it skip the zero
		/// floors, Push calls and change notifications of the methods below.
		/// </summary>
		public static SCUser  User 
		{
			get { return user; }
		}

		/// <summary>
		/// The ticket count lives in its own static field rather than on the SCUser, so Setup
		/// leaves it untouched.
		/// </summary>
		public static int Ticket
		{
			get { return ticket; }
		}

		/// <summary>
		/// Null until InitializeAwakeItems runs; afterwards this is the stored array itself.
		/// </summary>
		public static SCItem[] AwakeItems
		{
			get { return awakeItems; }
		}
		
		/// <summary>
		/// Caps the read value at STAMINA_MAX without changing the stored one: user.ap 12000 reads
		/// as 9999. With no user held it reads 0.
		/// </summary>
		public static int AP
		{
			get
			{
				if (user != null)
				{
					return user.ap > STAMINA_MAX ? STAMINA_MAX : user.ap;
				}

				return 0;
			}
		}

		public static int Pp
		{
			get
			{
				if (user != null)
				{
					return user.pp > STAMINA_MAX ? STAMINA_MAX : user.pp;
				}

				return 0;
			}
		}

		public static int Dp
		{
			get
			{
				if (user != null)
				{
					return user.dp > STAMINA_MAX ? STAMINA_MAX : user.dp;
				}

				return 0;
			}
		}
		
		/// <summary>
		/// Resource reads use the larger RES_MAX cap instead, e.g. cp 100000000 reads as 99999999.
		/// </summary>
		public static int CP
		{
			get
			{
				if (user != null)
				{
					return user.cp > RES_MAX ? RES_MAX : user.cp;
				}

				return 0;
			}
		}
		
			public static int Macca
		{
			get
			{
				if (user != null)
				{
					return user.mc > RES_MAX ? RES_MAX : user.mc;
				}

				return 0;
			}
		}

		public static int Mag
		{
			get
			{
				if (user != null)
				{
					return user.mg > RES_MAX ? RES_MAX : user.mg;
				}

				return 0;
			}
		}

		public static int Fame
		{
			get
			{
				if (user != null)
				{
					return user.fame > RES_MAX ? RES_MAX : user.fame;
				}

				return 0;
			}
		}

		public static int Ap_item
		{
			get
			{
				if (user != null)
				{
					return user.ap_itm > RES_MAX ? RES_MAX : user.ap_itm;
				}

				return 0;
			}
		}

		public static int Pp_item
		{
			get
			{
				if (user != null)
				{
					return user.pp_itm > RES_MAX ? RES_MAX : user.pp_itm;
				}

				return 0;
			}
		}

		public static int Dp_item
		{
			get
			{
				if (user != null)
				{
					return user.dp_itm > RES_MAX ? RES_MAX : user.dp_itm;
				}

				return 0;
			}
		}

		public static int Pvp_pt
		{
			get
			{
				if (user != null)
				{
					return user.pp_itm > RES_MAX ? RES_MAX : user.pvppt;
				}

				return 0;
			}
		}

		//////////////////////////////////////////////
		// 変更通知の登録・解除
		//////////////////////////////////////////////
		public static void AddChangedListener( System.Action<SCUser, ChangedParam> changed )
		{
			// The delegate is multicast: adding the same handler twice makes it run twice per
			// change, and each copy needs its own removal.
			onChanged += changed;
		}
		
		public static void RemoveChangedListener( System.Action<SCUser, ChangedParam> changed )
		{
			// Removing a handler that was never added leaves the handler list as it was.
			onChanged -= changed;
		}

		/// <summary>
		/// Replaces the held SCUser reference with the argument, which must not be null because its
		/// fields are read with no check. It copies guild_id to Common.Static.GuildID and forwards
		/// all three stamina groups to Push. Only then are listeners notified, so they see the new
		/// user.
		/// </summary>
		public static void Setup(SCUser user)
		{
			Model.user = user;
			Common.Static.GuildID = user.guild_id;

			Push.UpdateAp(user.ap, user.apmx, user.ap_spn, user.ap_rec_ts);
			Push.UpdatePp(user.pp, user.ppmx, user.pp_spn, user.pp_rec_ts);
			Push.UpdateDp(user.dp, user.dpmx, user.dp_spn, user.dp_rec_ts);

			OnChanged();
		}

		public static void UpdateUser(SCUser user)
		{
			// Does nothing before a user is held. Unlike Setup, it keeps the existing object and
			// copies only the listed fields, so resources and stamina keep their values; no
			// listener is notified and Push is not called.
			if (Model.user == null)
			{
				return;
			}

			// shopからの帰り値で『所有情報が変更してしまっているのを修正する為、変更がありえる設定のみ更新する』
			Model.user.usr_id = user.usr_id;
			Model.user.name   = user.name;
			Model.user.smn_id = user.smn_id;
			Model.user.rnk    = user.rnk;
			Model.user.rnknm  = user.rnknm;
			Model.user.lv     = user.lv;
			Model.user.exp    = user.exp;
			Model.user.clv_exp = user.clv_exp;
			Model.user.nlv_exp = user.nlv_exp;
			Model.user.fndmx   = user.fndmx;
			Model.user.pvppt   = user.pvppt;
			Model.user.lnc	   = user.lnc;
		}

		public static void UpdateUserID(int user_id)
		{
			// Writes straight into the held user with no null check and no notification.
			user.usr_id = user_id;
		}

		////////////////////////////////////////////////////////
		// ※※リザルト帰りでサーバー値とあわせるときに使う※※
		// マッカを上げる場合、マッカ増加演出をつける
		////////////////////////////////////////////////////////
		public static void ReloadValueMacca( int value, Transform trsStart, Transform trsEffectRoot, System.Action animFinish=null ) 
		{
			// 更新値算出
			int addValue  = value - user.mc;

			// データ上書き
			user.mc  = value;

			// マッカ増加の場合
			if( 0<addValue ) {
				// addValue is new minus old. Stored mc 100 and value 250 give 150, which triggers
				// the count-up notification. Value 80 gives -20, which is stored but sends no
				// notification at all, not even a plain one. The value is not floored at zero
				// here.
				OnChangedWithCountUP( ValueType.MACCA, addValue, trsStart, trsEffectRoot, animFinish );
			}
		}

		////////////////////////////////////////////////////////
		// ※※リザルト帰りでサーバー値とあわせるときに使う※※
		// 魔石を上げる場合、魔石増加演出をつける
		////////////////////////////////////////////////////////
		public static void ReloadValueMagnetite( int value, Transform trsStart, Transform trsEffectRoot, System.Action animFinish=null ) 
		{
			// 更新値算出
			int addValue  = value - user.mg;

			// データ上書き
			user.mg  = value;

			// 魔石増加の場合
			if( 0<addValue ) {
				// Same rule as for macca, applied to mg: only a rise notifies listeners, and it
				// carries the rise as addValue.
				OnChangedWithCountUP( ValueType.MAGNETITE, addValue, trsStart, trsEffectRoot, animFinish );
			}
		}

		////////////////////////////////////////////////////////
		// ※※リザルト帰りでサーバー値とあわせるときに使う※※
		// CP を上げる場合、CP 増加演出をつける
		////////////////////////////////////////////////////////
		public static void ReloadValueCP( int value, Transform trsStart, Transform trsEffectRoot, System.Action animFinish=null ) 
		{
			// 更新値算出
			int addValue  = value - user.cp;

			// データ上書き
			user.cp  = value;

			// CP 増加の場合
			if( 0<addValue ) {
				OnChangedWithCountUP( ValueType.CP, addValue, trsStart, trsEffectRoot, animFinish );
			}
		}

		////////////////////////////////////////////////////////
		// ※※リザルト帰りでサーバー値とあわせるときに使う※※
		// 名声を上げる場合、名声増加演出をつける
		////////////////////////////////////////////////////////
		public static void ReloadValueFame( int value, Transform trsStart, Transform trsEffectRoot, System.Action animFinish=null ) 
		{
			// 更新値算出
			int addValue  = value - user.fame;

			// データ上書き
			user.fame  = value;

			// 名声増加の場合
			if( 0<addValue ) {
				OnChangedWithCountUP( ValueType.FAME, addValue, trsStart, trsEffectRoot, animFinish );
			}
		}

		/// <summary>
		/// クエストのAP回復
		/// </summary>
		/// <param name="ap"></param>
		/// <param name="cp"></param>
		public static void RecoverAp( int ap, int cp)
		{
			// Takes the server's post-recovery stamina and cp as given, without the zero floor the
			// setters apply, and pushes only the AP group.
			user.ap = ap;
			user.cp = cp;

			Push.UpdateAp(user.ap, user.apmx, user.ap_spn, user.ap_rec_ts);

			OnChanged();
		}

		/// <summary>
		/// 幻境のAP回復
		/// </summary>
		/// <param name="pp"></param>
		/// <param name="cp"></param>
		public static void RecoverPp( int pp, int cp)
		{
			user.pp = pp;
			user.cp = cp;

			Push.UpdatePp(user.pp, user.ppmx, user.pp_spn, user.pp_rec_ts);

			OnChanged();
		}

		/// <summary>
		/// ダンジョンのAP回復
		/// </summary>
		/// <param name="dp"></param>
		/// <param name="cp"></param>
		public static void RecoverDp( int dp, int cp)
		{
			user.dp = dp;
			user.cp = cp;

			Push.UpdateDp(user.dp, user.dpmx, user.dp_spn, user.dp_rec_ts);

			OnChanged();
		}

		/// <summary>
		/// 所持リソースのセット
		/// </summary>
		/// <param name="res"></param>
		public static void SetResource(SCResource res)
		{
			// Returns silently when no user is held or no payload arrived. Otherwise each listed
			// field is floored at zero, e.g. res.mc -5 is stored as 0.
			if ( user == null )
			{
				return;
			}

			if ( res == null )
			{
				return;
			}

			user.cp			= Mathf.Max(0, res.cp);
			user.mc			= Mathf.Max(0, res.mc);
			user.mg			= Mathf.Max(0, res.mg);
			user.fame       = Mathf.Max(0, res.fame);
			user.ap_itm     = Mathf.Max(0, res.ap_itm);
			user.pp_itm     = Mathf.Max(0, res.pp_itm);

			OnChanged();
		}

		public static void SetCp( int value )
		{
			// Set methods floor at zero but have no upper bound; a value above RES_MAX is stored
			// whole and only capped when read through CP.
			user.cp = Mathf.Max(0, value);

			OnChanged();
		}

		public static void AddCp( int value )
		{
			// Add and Sub both route through SumCp, with Sub negating its input: SubCp(30) with cp
			// 20 gives -10, which is floored to 0.
			SumCp( value );
		}
		
		public static void SubCp( int value )
		{
			SumCp( -value );
		}
		
		public static void SetMacca( int value )
		{
			user.mc = Mathf.Max(0, value);

			OnChanged();
		}

		public static void AddMacca( int value )
		{
			SumMacca( value );
		}
		
		public static void SubMacca( int value )
		{
			SumMacca( -value );
		}
		
		public static void SetMagnetite( int value )
		{
			user.mg = Mathf.Max(0, value);

			OnChanged();
		}
		
		public static void AddMagnetite( int value )
		{
			SumMagnetite( value );
		}
		
		public static void SubMagnetite( int value )
		{
			SumMagnetite( -value );
		}

		// AP 設定
		public static void SetAp(int num)
		{
			// The new AP goes to Push together with apmx, ap_spn and ap_rec_ts before listeners
			// are told.
			user.ap = Mathf.Max(0, num);

			Push.UpdateAp(user.ap, user.apmx, user.ap_spn, user.ap_rec_ts);

			OnChanged();
		}
		
		// AP 加算
		public static void AddAp(int num)
		{
			SumAp(num);
		}
		
		// AP 減算
		public static void SubAp(int num)
		{
			SumAp(-num);
		}

		// PP 設定
		public static void SetPp(int num)
		{
			user.pp = Mathf.Max(0, num);

			Push.UpdatePp(user.pp, user.ppmx, user.pp_spn, user.pp_rec_ts);

			OnChanged();
		}
		
		// PP 加算
		public static void AddPp(int num)
		{
			SumPp(num);
		}
		
		// PP 減算
		public static void SubPp(int num)
		{
			SumPp(-num);
		}

		// DP 設定
		public static void SetDp(int num)
		{
			user.dp = Mathf.Max(0, num);

			Push.UpdateDp(user.dp, user.dpmx, user.dp_spn, user.dp_rec_ts);

			OnChanged();
		}
		
		// DP 加算
		public static void AddDp(int num)
		{
			SumDp(num);
		}
		
		// DP 減算
		public static void SubDp(int num)
		{
			SumDp(-num);
		}

		public static void SetFame(int value)
		{
			user.fame = Mathf.Max(0, value);

			OnChanged();
		}
		
		public static void AddFame(int value)
		{
			// Fame has no Sum helper, so adding and subtracting go through SetFame and its zero
			// floor: fame 10 minus 25 stores 0.
			SetFame( user.fame + value );
		}
		
		public static void SubFame(int value)
		{
			SetFame( user.fame - value );
		}

		public static void SetApRecoverNum(int num)
		{
			// Returns without notifying when no user is held.
			if ( user == null )
			{
				return;
			}

			user.ap_itm = Mathf.Max(0, num);

			OnChanged();
		}
		
		public static void AddApRecoverNum(int num)
		{
			SumApRecoverNum(num);
		}
		
		public static void SubApRecoverNum(int num)
		{
			SumApRecoverNum(-num);
		}

		public static void SetPpRecoverNum(int num)
		{
			if ( user == null )
			{
				return;
			}

			user.pp_itm = Mathf.Max(0, num);

			OnChanged();
		}
		
		public static void AddPpRecoverNum(int num)
		{
			SumPpRecoverNum(num);
		}
		
		public static void SubPpRecoverNum(int num)
		{
			SumPpRecoverNum(-num);
		}

		public static void SetDpRecoverNum(int num)
		{
			if ( user == null )
			{
				return;
			}

			user.dp_itm = Mathf.Max(0, num);

			OnChanged();
		}
		
		public static void AddDpRecoverNum(int num)
		{
			SumDpRecoverNum(num);
		}
		
		public static void SubDpRecoverNum(int num)
		{
			SumDpRecoverNum(-num);
		}

		public static void AddTicket(int num)
		{
			// No floor or cap applies to tickets. Listeners receive the SCUser with a null
			// parameter and must read Ticket themselves.
			ticket += num;
			OnChanged();
		}

		public static void SetTicket(int num)
		{
			ticket = num;
			OnChanged();
		}

		/// <summary>
		/// リソースの設定
		/// </summary>
		/// <param name="cp"></param>
		/// <param name="macca"></param>
		/// <param name="magnetite"></param>
		/// <param name="fame"></param>
		/// <param name="ap_recover_num"></param>
		/// <param name="pp_recover_num"></param>
		public static void SetResource( int cp, int macca, int magnetite, int fame, int ap_recover_num, int pp_recover_num)
		{
			user.cp         = Mathf.Max(0, cp);
			user.mc         = Mathf.Max(0, macca);
			user.mg         = Mathf.Max(0, magnetite);
			user.fame       = Mathf.Max(0, fame);
			user.ap_itm     = Mathf.Max(0, ap_recover_num);
			user.pp_itm     = Mathf.Max(0, pp_recover_num);

			OnChanged();
		}

		// 購入で減らす時に使う.
		public static void SubResource(int shop_price_type, int num)
		{
			// Maps a shop price type to the matching Sub method, each of which notifies listeners;
			// any other type changes nothing.
			switch (shop_price_type)
			{
			case Server.Define.Game.SHOP_PRICE_TYPE_FAME_POINT:
				SubFame(num);
				break;
			case Server.Define.Game.SHOP_PRICE_TYPE_GOLD:
				SubMacca(num);
				break;
			case Server.Define.Game.SHOP_PRICE_TYPE_MAGNETITE:
				SubMagnetite(num);
				break;
			case Server.Define.Game.SHOP_PRICE_TYPE_CP:
				SubCp(num);
				break;
			}
		}

		public static void SetFriendMax(int friendMax)
		{
			// Written directly with no notification; listeners see the new value only on the next
			// notifying change.
			user.fndmx = friendMax;
		}

		public static void SetPvpCoin(int num)
		{
			user.pvppt = num;
		}

		public static void Rename(string name)
		{
			user.name = name;

			// The name is also passed under the "user_name" key to TALVORA.Text.Manager before
			// listeners are notified.
			TALVORA.Text.Manager.SetSystemData("user_name", name); // プレイヤー名設定
			
			OnChanged();
		}

		public static void InitializeAwakeItems(SCItem[] items)
		{
			// Stores the array reference itself, and later Set, Add and Sub calls modify its
			// elements in place. Until this runs, those calls all return early.
			awakeItems = items;
		}

		public static void SetAwakeItem(SCItem item)
		{
			if (awakeItems == null)
			{
				return;
			}

			// Array.Find returns the first element with a matching id, so with duplicate ids only
			// that one changes. An id absent from the array is ignored rather than added. Awake
			// item updates never notify listeners.
			var target = System.Array.Find<SCItem>(awakeItems, t => t.id == item.id);
			if (target != null)
			{
				target.num = item.num;
			}
		}

		public static void SetAwakeItem(SCPrize prize)
		{
			if (awakeItems == null)
			{
				return;
			}

			// Only prizes of item type are applied; any other prize type is ignored.
			if (prize.type != Server.Define.Game.PRIZE_TYPE_ITEM)
			{
				return;
			}

			var target = System.Array.Find<SCItem>(awakeItems, t => t.id == prize.id);
			if (target != null)
			{
				target.num = prize.num;
			}
		}

		public static void SetAwakeItem(int id, int num)
		{
			if (awakeItems == null)
			{
				return;
			}

			var target = System.Array.Find<SCItem>(awakeItems, t => t.id == id);
			if (target != null)
			{
				target.num = num;
			}
		}

		public static void SetAwakeItems(SCItem[] items)
		{
			if (awakeItems == null)
			{
				return;
			}

			// items must not be null. Each entry is matched by id on its own, and unmatched
			// entries are skipped.
			for (int i = 0; i < items.Length; i++)
			{
				var target = System.Array.Find<SCItem>(awakeItems, t => t.id == items[i].id);
				if (target != null)
				{
					target.num = items[i].num;
				}
			}
		}

		public static void SetAwakeItems(SCPrize[] prizes)
		{
			if (awakeItems == null)
			{
				return;
			}

			for (int i = 0; i < prizes.Length; i++)
			{
				// Non-item prizes are skipped so that the rest of the batch still applies.
				if (prizes[i].type != Server.Define.Game.PRIZE_TYPE_ITEM)
				{
					continue;
				}

				var target = System.Array.Find<SCItem>(awakeItems, t => t.id == prizes[i].id);
				if (target != null)
				{
					target.num = prizes[i].num;
				}
			}
		}

		public static void AddAwakeItem(SCItem item)
		{
			if (awakeItems == null)
			{
				return;
			}

			var target = System.Array.Find<SCItem>(awakeItems, t => t.id == item.id);
			if (target != null)
			{
				// Adds to the held count instead of replacing it: a held 3 plus 2 gives 5.
				target.num += item.num;
			}
		}

		public static void AddAwakeItem(SCPrize prize)
		{
			if (awakeItems == null)
			{
				return;
			}

			if (prize.type != Server.Define.Game.PRIZE_TYPE_ITEM)
			{
				return;
			}

			var target = System.Array.Find<SCItem>(awakeItems, t => t.id == prize.id);
			if (target != null)
			{
				target.num += prize.num;
			}
		}

		public static void AddAwakeItem(int id, int num)
		{
			if (awakeItems == null)
			{
				return;
			}

			var target = System.Array.Find<SCItem>(awakeItems, t => t.id == id);
			if (target != null)
			{
				target.num += num;
			}
		}

		public static void AddAwakeItems(SCItem[] items)
		{
			if (awakeItems == null)
			{
				return;
			}

			for (int i = 0; i < items.Length; i++)
			{
				var target = System.Array.Find<SCItem>(awakeItems, t => t.id == items[i].id);
				if (target != null)
				{
					target.num += items[i].num;
				}
			}
		}

		public static void AddAwakeItems(SCPrize[] prizes)
		{
			if (awakeItems == null)
			{
				return;
			}

			for (int i = 0; i < prizes.Length; i++)
			{
				if (prizes[i].type != Server.Define.Game.PRIZE_TYPE_ITEM)
				{
					continue;
				}

				var target = System.Array.Find<SCItem>(awakeItems, t => t.id == prizes[i].id);
				if (target != null)
				{
					target.num += prizes[i].num;
				}
			}
		}

		public static void SubAwakeItem(SCItem item)
		{
			if (awakeItems == null)
			{
				return;
			}

			var target = System.Array.Find<SCItem>(awakeItems, t => t.id == item.id);
			if (target != null)
			{
				// No zero floor applies here: a held 2 minus 5 leaves -3.
				target.num -= item.num;
			}
		}

		public static void SubAwakeItem(SCPrize prize)
		{
			if (awakeItems == null)
			{
				return;
			}

			if (prize.type != Server.Define.Game.PRIZE_TYPE_ITEM)
			{
				return;
			}

			var target = System.Array.Find<SCItem>(awakeItems, t => t.id == prize.id);
			if (target != null)
			{
				target.num -= prize.num;
			}
		}

		public static void SubAwakeItem(int id, int num)
		{
			if (awakeItems == null)
			{
				return;
			}

			var target = System.Array.Find<SCItem>(awakeItems, t => t.id == id);
			if (target != null)
			{
				target.num -= num;
			}
		}

		public static void SubAwakeItems(SCItem[] items)
		{
			if (awakeItems == null)
			{
				return;
			}

			for (int i = 0; i < items.Length; i++)
			{
				var target = System.Array.Find<SCItem>(awakeItems, t => t.id == items[i].id);
				if (target != null)
				{
					target.num -= items[i].num;
				}
			}
		}

		public static void SubAwakeItems(SCPrize[] prizes)
		{
			if (awakeItems == null)
			{
				return;
			}

			for (int i = 0; i < prizes.Length; i++)
			{
				if (prizes[i].type != Server.Define.Game.PRIZE_TYPE_ITEM)
				{
					continue;
				}

				var target = System.Array.Find<SCItem>(awakeItems, t => t.id == prizes[i].id);
				if (target != null)
				{
					target.num -= prizes[i].num;
				}
			}
		}

		public static int GetAwakeItem(int id)
		{
			if (awakeItems == null)
			{
				return 0;
			}

			// Returns 0 both when the array is not initialized and when the id is absent, so
			// callers cannot tell either case from a real zero count.
			var target = System.Array.Find<SCItem>(awakeItems, t => t.id == id);
			if (target != null)
			{
				return target.num;
			}

			return 0;
		}

		// 変更通知
		static void OnChanged() 
		{
			// Plain notifications pass null as the ChangedParam; listeners receive a ChangedParam
			// only from the ReloadValue path.
			if( onChanged!=null ){
				onChanged( user, null);
			}
		}
		
		// 変更通知
		static void OnChangedWithCountUP( ValueType valueType, int addValue,Transform trsStart, Transform trsEffectRoot, System.Action animFinish) 
		{
			// The ChangedParam is built only when a listener exists; with none registered,
			// animFinish is dropped without being called.
			if( null!=onChanged) {
				ChangedParam changedParam = new ChangedParam(valueType,addValue,trsStart,trsEffectRoot, animFinish);
				onChanged( user, changedParam );
			}
		}

		private static void SumAp(int num)
		{
			if (user == null)
			{
				return;
			}

			// Adds, then floors at zero, with no upper clamp. ap 3 with SubAp(5) becomes 0. ap
			// 9998 plus 5 stores 10003, which AP reads as 9999.
			user.ap += num;
			if (user.ap < 0)
			{
				user.ap = 0;
			}

			Push.UpdateAp(user.ap, user.apmx, user.ap_spn, user.ap_rec_ts);

			OnChanged();
		}

		private static void SumPp(int num)
		{
			if (user == null)
			{
				return;
			}

			user.pp += num;
			if (user.pp < 0)
			{
				user.pp = 0;
			}

			Push.UpdatePp(user.pp, user.ppmx, user.pp_spn, user.pp_rec_ts);

			OnChanged();
		}

		private static void SumDp(int num)
		{
			if (user == null)
			{
				return;
			}

			user.dp += num;
			if (user.dp < 0)
			{
				user.dp = 0;
			}

			Push.UpdateDp(user.dp, user.dpmx, user.dp_spn, user.dp_rec_ts);

			OnChanged();
		}
		
		private static void SumCp(int num)
		{
			if ( user == null )
			{
				return;
			}
			
			// Same add-then-floor rule as SumAp, but resource sums do not call Push.
			user.cp += num;
			if ( user.cp < 0 )
			{
				user.cp = 0;
			}
			
			OnChanged();
		}

		private static void SumMacca(int num)
		{
			if ( user == null )
			{
				return;
			}

			user.mc += num;
			if ( user.mc < 0 )
			{
				user.mc = 0;
			}

			OnChanged();
		}
		
		private static void SumMagnetite(int num)
		{
			if ( user == null )
			{
				return;
			}

			user.mg += num;
			if ( user.mg < 0 )
			{
				user.mg = 0;
			}

			OnChanged();
		}

		private static void SumApRecoverNum(int num)
		{
			if ( user == null )
			{
				return;
			}

			user.ap_itm += num;
			if ( user.ap_itm < 0 )
			{
				user.ap_itm = 0;
			}

			OnChanged();
		}

		private static void SumPpRecoverNum(int num)
		{
			if ( user == null )
			{
				return;
			}

			user.pp_itm += num;
			if ( user.pp_itm < 0 )
			{
				user.pp_itm = 0;
			}

			OnChanged();
		}

		private static void SumDpRecoverNum(int num)
		{
			if ( user == null )
			{
				return;
			}

			user.dp_itm += num;
			if ( user.dp_itm < 0 )
			{
				user.dp_itm = 0;
			}

			OnChanged();
		}
	}
}
