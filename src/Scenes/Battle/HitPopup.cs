/*
 * Pooled popup that shows a hit result (damage number, critical, miss, and so on) over a 3D
 * target. create pops or makes an instance and calls init, which caches the child Text and
 * Animator components its Type needs. start clamps the number, positions the popup and fills the
 * text. Update counts down PopupTime and then deactivates the object, and OnDisable pushes it back
 * to its pool. Digits are laid out in rows: row r is the child "number/digit_0(r+1)" with r+1 Text
 * children, and only the row that matches the number's digit count is shown.
 */
using TALVORA.Common;
using System.Linq;
using TALVORA.uGUI;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Scenes.Battle.UI.Damage;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle
{
	public class HitPopup : View3DUI
	{

		//-----------------------------------------------------------------------------
		// 処理
		public Vector2 LocalPos { get; private set; }

		public GameObject GobBreakRoot { get; private set; }

		/// <summary>
		/// Projects the target plus offset_ to a screen point with the main camera, then converts
		/// it into the parent rect's local space with the canvas camera and stores it in LocalPos.
		/// Returns the screen point, or zero when there is no main camera.
		/// </summary>
		public Vector3 setPosition(Vector3 targetPosition)
		{
			if (Camera.main == null)
			{
				return Vector3.zero;
			}

			// The RectTransform and canvas camera are looked up on the first call only and reused
			// afterwards.
			if (null == rectTransform_ )
			{
				rectTransform_ = GetComponent<RectTransform>();

				Canvas canvas = GetComponentInParent<Canvas>();

				camera_ = canvas.worldCamera;
			}


			Vector3 pos = ObjectUtil.worldToScreenPoint( Camera.main, targetPosition + offset_ );

			Vector2 anchorPos;
			UnityEngine.RectTransformUtility.ScreenPointToLocalPointInRectangle( rectTransform_.parent as RectTransform, pos, camera_, out anchorPos);

			LocalPos = anchorPos;

			return pos;
		}
		public static HitPopup create(Type type, ObjectPool<HitPopup> pool)
		{
			HitPopup ret = null;

			// Both branches call init the same way, so a reused instance is re-initialised exactly
			// like a new one.
			if (pool.popOrCreate(out ret))
			{
				ret.init(type, pool);
			}
			else
			{
				ret.init(type, pool);
			}
			// Marks the popup as taken, so OnDisable returns it to the pool once.
			ret.isPop_ = true;
			return ret;
		}

		public void init(Type type, ObjectPool<HitPopup> pool)
		{

			type_ = type;
			pool_ = pool;

			// The type decides which children are cached. Miss writes its text at once and caches
			// no digits, and Invalid and Mirror cache texts but no animator.
			switch( type_ )
			{
				case Type.Normal:
				case Type.Critical:
				case Type.Gk:
				case Type.Resist:
				case Type.Weak:
				case Type.Absorb:
                case Type.Heal:
                case Type.HealMP:
                    getAnimator();
					getTextComponents();
					break;
				case Type.Miss:
					setText( TALVORA.Text.Manager.GetText("battle_action_result_miss"));
					break;
				case Type.Invalid:
				case Type.Mirror:
					getTextComponents();
					break;
			}

			if( pool_ != null )
			{
				this.transform.SetParent( pool.Parent );
			}

			this.transform.localScale = Vector3.one;
			// Scale and world transform are reset on every init, including after reparenting to
			// the pool's Parent.
			this.transform.SetPositionAndRotation( Vector3.one, Quaternion.identity );
	}

		/// <summary>
		/// This overload only sets the type and caches nothing; start then relies on components
		/// found by an earlier init.
		/// </summary>
		public void init(Type type)
		{
			type_ = type;
		}

		public Vector3 start( int number, Vector3 target, Vector3 offset, bool isPnt )
		{
			// The cap is 10^places − 1, with places taken from the digit rows (5 when none are
			// cached). With 4 rows, max is 9999, so 12345 is shown as 9999.
			int max = 1;
			int places = 5;

			if( placeTexts_ != null )
			{
				places = placeTexts_.GetLength( 0 );
			}

			for( int i=0; i<places; ++i )
			{
				max *= 10;
			}
			max--;

			number = Mathf.Min( number, max );

			TargetPos = target;
			offset_ = offset;
			// Restarting the timer makes Update hide the popup about PopupTime seconds after
			// start.
			time_ = PopupTime;

			gameObject.SetActive(true);
			Vector3 pos = setPosition(target);

			switch (type_)
			{
				case Type.Normal:
					setText(number);
					break;

				case Type.Gk:
					setText(number);
					break;

				case Type.Critical:
					setText(TALVORA.Text.Manager.GetText("battle_action_result_critical"),
							TALVORA.Text.Manager.GetText("battle_action_result_critical_sub"),
							number);
					break;
				case Type.Resist:
					setText( number );
					break;

				case Type.Weak:
					setText(TALVORA.Text.Manager.GetText("battle_action_result_weakpoint"),
							TALVORA.Text.Manager.GetText("battle_action_result_weakpoint_sub"),
							number);
					break;

				case Type.Absorb:
					setText(TALVORA.Text.Manager.GetText("battle_action_result_drain"),
							TALVORA.Text.Manager.GetText("battle_action_result_drain_sub"),
							number);
					break;

				case Type.Heal:
				case Type.HealMP:
					setText(number);
					break;

				case Type.Miss:
					break;

				case Type.Invalid:
					setText(TALVORA.Text.Manager.GetText("battle_action_result_void"),
							TALVORA.Text.Manager.GetText("battle_action_result_void_sub"));
					break;

				case Type.Mirror:
					setText(TALVORA.Text.Manager.GetText("battle_action_result_repel"),
							TALVORA.Text.Manager.GetText("battle_action_result_repel_sub"));
					break;

				// Every Type value has a case, so only values outside the enum get here, and they
				// skip the break view handling.
				default:
					return Vector3.zero;

			}

			// breakView_ exists only when the prefab has a "break_root" child. isPnt plays its
			// entry, and otherwise it is hidden.
			if( breakView_ != null )
			{
				if( isPnt )
				{
					breakView_.OnEntry();
				}
				else
				{
					breakView_.SetActive( false );
				}
			}

            return pos;
		}

		#region private

		private void getAnimator()
		{
			Transform trans = ObjectUtil.findChildNodeByName( this.transform, "anim_root" );
			animator_ = null != trans ? trans.GetComponent<Animator>() : null;
		}

		private void getTextComponents()
		{
			int places = 1;
			// Probes digit_02, digit_03, … until one is missing. With digit_01 to digit_04
			// present, places is 4.
			while( this.transform.Find( "number/digit_0" + (places + 1).ToString() ) )
			{
				places++;
			}

			placeTexts_ = new Text[places,places];
			digitRoot_ = new GameObject[places];
			Transform trans = ObjectUtil.findChildNodeByName( this.transform, "txt_main" );
			name_ = null != trans ? trans.GetComponent<Text>() : null;

			trans = ObjectUtil.findChildNodeByName(this.transform, "txt_sub");
			subname_ = null != trans ? trans.GetComponent<Text>() : null;

			// Row r is the layout for r+1 digits, and column c is its child named 10^c. For row 2,
			// "digit_03", that is "1", "10" and "100". Cells with col > row stay null.
			for ( int row = 0; row < places; ++row )
			{
				string name = "number/digit_0" + (row + 1).ToString();
				digitRoot_[row] = this.transform.Find(name).gameObject;

				for ( int col = 0; col < places; ++col )
				{
					if ( col > row )
					{
						break;
					}

					int div = 1;

					for ( int i = 0; i < col; ++i )
					{
						div *= 10;
					}

					string subname = name + "/" + div.ToString();
					placeTexts_[row, col] = this.transform.Find( subname ).GetComponent<Text>();
				}
			}
  		
		}

		private void setText(string text)
		{
			// The "text" child is looked up again on every call, and name_ is overwritten with it.
			Transform trans = ObjectUtil.findChildNodeByName( this.transform, "text" );
			name_ = null != trans ? trans.GetComponent<Text>() : null;
			name_.text = text;
		}

		private void wakeupTweeners()
		{
			foreach ( uTools.uTweener tweener in GetComponentsInChildren<uTools.uTweener>() )
			{
			tweener.RePlay(uTools.PlayDirection.Forward);
			}
		}

		/// <summary>
		/// Shared scratch buffer for all popups; 10 slots cover every digit count setNumber can
		/// produce.
		/// </summary>
		private static int[] workPlaces_ = new int[10];

		private void setText(string name, string subname, int number)
		{
			name_.text = name;
			subname_.text = subname;
			setNumber(number);
		}

		private void setText(int number)
		{
			setNumber(number);
		}

		private void setText(string name, string subname)
		{
			name_.text = name;
			subname_.text = subname;

			// Hides the digit texts of the first four rows, so placeTexts_ needs at least four
			// rows here.
			for ( int col = 0; col < 4; ++col )
			{
				for ( int row = 0; row <= col; ++row )
				{
					placeTexts_[col, row].gameObject.SetActive( false );
				}
			}
		}

		private void setNumber(int number)
		{
			// Switching the animator's object off and on restarts its animation for each new
			// number.
			if( animator_ != null )
			{
				animator_.gameObject.SetActive( false );
				animator_.gameObject.SetActive( true );
			}

			number = Mathf.Abs( number );
			number = Mathf.Min( number, 99999 );
			int places = 10;
			int div = 1000000000;

			// Counts digits by lowering places from 10 while the number is below div. For 345, div
			// falls from 1e9 to 100 in seven steps, leaving places at 3. Zero is treated as one
			// digit.
			if( number <= 0 )
			{
				places = 1;
			}
			else
			{
				while( 0 < div )
				{
					if( number >= div )
					{
						break;
					}
					places--;
					div /= 10;
				}
			}

			// Splits the number from the most significant digit down. For 345, workPlaces_[2]=3,
			// [1]=4 and [0]=5, so index 0 is the ones digit.
			for( int place=places-1; 0<=place; place-- )
			{
				workPlaces_[place] = number / div;
				number -= workPlaces_[place] * div;
				div /= 10;
		}

			// Only the digit root for this digit count stays active.
			int assignedRow = places - 1;
			for ( int row = 0; row < digitRoot_.Length; ++row )
			{
				digitRoot_[row].SetActive( row == assignedRow );
		}

			// Rows past placeTexts_'s size are ignored inside enableText.
			for ( int row = 0; row < 10; ++row )
			{
				enableText(row, row == assignedRow);
			}

			int realPlaces = placeTexts_.GetLength(0);
			for(int pl=0; pl<places; ++pl)
			{
				if( pl >= realPlaces )continue;

				// Column pl shows workPlaces_[pl], so column 0 (child "1") gets the ones digit and
				// column 1 (child "10") the tens.
				placeTexts_[assignedRow,pl].text = workPlaces_[pl].ToString();
			}
		}

		private void enableText( int row, bool enable )
		{
			int places = placeTexts_.GetLength(0);
			if (row >= places)
			{
				return;
			}

			for( int col=0; col<=row; ++col )
			{
				if( col >= places )continue;
				placeTexts_[row,col].gameObject.SetActive( enable );
			}
		}
		#endregion

		//-----------------------------------------------------------------------------
		#region 定数
		public const float PopupTime = 1.0f;

		private Type type_;
		private ObjectPool<HitPopup> pool_;

		private Text name_;
		private Text subname_;
		private Text[,] placeTexts_;
		private Animator animator_;
		private GameObject[] digitRoot_;
		private BreakView breakView_;

		private bool isPop_;

		float time_ = PopupTime;

		#endregion

		#region built-in

		private void Awake()
		{
			// break_root is optional; without it GobBreakRoot and breakView_ stay null.
			Transform trans = this.transform.Find("break_root");
			if (trans != null)
			{
				GobBreakRoot = trans.gameObject;
				breakView_ = BreakView.Create(trans);
			}
		}

		void Update()
		{
			// Deactivating here fires OnDisable, which returns the popup to its pool.
			if (time_ < 0.0f)
			{
				this.gameObject.SetActive(false);
				return;
			}

			time_ -= Time.deltaTime;
		}

		void OnDisable()
		{
			// isPop_ is cleared so a popup is pushed once per create, even if it is disabled
			// again.
			if (isPop_ && pool_ != null)
			{
				pool_.push(this);
				isPop_ = false;
			}
		}
		#endregion

		//-----------------------------------------------------------------------------
		public enum Type
		{
			Normal  = 0,
			Critical	 ,
			Gk			 ,
			Miss		 ,
			Resist		 ,
			Weak		 ,
			Invalid		 ,
			Absorb		 ,
			Mirror		 ,
            Heal         ,
            HealMP       ,
		}
    }
}
