/*
 * Shows a battle overview panel that lists player and enemy units, each as a Model.UnitInfo placed
 * on a fixed slot transform chosen by group size. Create builds both sides from the GameManager
 * model and leaves the panel inactive. Show activates the panel, raises the open event and mounts
 * the back key. Hide either lets each unit play its out step and closes after a 0.2 second
 * coroutine, or closes at once. Close is the one place that clears the shown state, raises the
 * closed event and calls OnClosed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle.UI.Situation {
	public class View : MonoBehaviour, TALVORA.Scene.IBackKey {
		private const string PrefabPath = "battle_situation";

		[SerializeField]
		private Transform[] playerRoot_;
		[SerializeField]
		private Transform[] enemyRoot_;
		[SerializeField]
		private Button closeButton_;

		/// <summary>
		/// Called from Close with isButtonHide, but only when the caller passed isCloseCall true.
		/// </summary>
		public Action<bool>	OnClosed {
			get; set;
		}
		public bool	IsShow {
			get {
				return(isShow_);
			}
		}

		/// <summary>
		/// Maps group size and slot to a playerRoot_ index: the row is Length - 1, the column is
		/// the slot, and -1 marks unused cells. For example, 3 players at slot 1 read row 2, column
		/// 1, giving playerRoot_[6]. Player groups must hold 1 to 5 units.
		/// </summary>
		private int[,]	playerPosTable_ = new int[,]
		{
			{ 6, -1, -1, -1, -1 },
			{ 1,  2, -1, -1, -1 },
			{ 5,  6,  7, -1, -1 },
			{ 0,  1,  2,  3, -1 },
			{ 4,  5,  6,  7,  8 },
		};
		/// <summary>
		/// Same layout for enemies, which must number 1 to 4; 2 enemies at slot 0 give
		/// enemyRoot_[1].
		/// </summary>
		private int[,]	enemyPosTable_ = new int[,]
		{
			{ 5, -1, -1, -1 },
			{ 1,  2, -1, -1 },
			{ 4,  5,  6, -1 },
			{ 0,  1,  2,  3 },
		};

		private Model.UnitInfo[]	playerInfos_;
		private Model.UnitInfo[]	enemyInfos_;
		private bool					isShow_;
		private float							hideTimer_;

		/// <summary>
		/// One instance is reused, with isOpen flipped before each trigger in Show and Close.
		/// </summary>
		private EventOpenSituation	eventSituationOpen_ = new EventOpenSituation();

		public static View Create( Transform root ) {
			View	view = Manager.Create<View>( ResourcePath.createUI( PrefabPath ), root,  "battle", null, TALVORA.uGUI.Layer.UI, true );
			view.Setup();
			return( view );
		}

		/// <summary>
		/// isShow_ must be set before EnterEnemy, which returns early while it is false.
		/// </summary>
		public void Show() {
			isShow_ = true;
			GameManager.Instance.IsSituationShow = true;

			eventSituationOpen_.isOpen = true;
			EventManager.SafeTrigger(eventSituationOpen_);
			
			gameObject.SetActive( true );
			foreach ( Model.UnitInfo unit in playerInfos_ ) {
				unit.Item.Refresh( unit, false );
				unit.OnEntry();
			}
			EnterEnemy();
			hideTimer_ = 0.0f;

			TALVORA.Scene.BackKey.Mount(this);
		}
		public void EnterEnemy(bool isAnimation = false) {
			if( isShow_ == false ) {
				return;
			}
			foreach( Model.UnitInfo unit in enemyInfos_ ) {
				unit.Item.Refresh( unit, false, false, isAnimation );
				unit.OnEntry();
			}
		}
		/// <summary>
		/// Unmounts the back key first on both paths. The animated path lets each unit play OnOut,
		/// then DoHide waits 0.2 seconds before calling Close; the immediate path closes at once.
		/// </summary>
		public void Hide(bool immediate = false, bool isButtonHide = false, bool isCloseCall = true) {
			TALVORA.Scene.BackKey.Unmount(this);
			if( immediate == false ) {
				foreach( Model.UnitInfo unit in playerInfos_ ) {
					unit.OnOut();
				}
				foreach( Model.UnitInfo unit in enemyInfos_ ) {
					unit.OnOut();
				}
				hideTimer_ = 0.2f;
				StartCoroutine( DoHide( isButtonHide, isCloseCall ) );
			} else {
				Close( isButtonHide, isCloseCall );
			}
		}
		public void Setup( ModelGroup group ) {
			if( group.IsPlayer == true ) {
				SetupPlayer( group );
			} else {
				SetupEnemy( group );
			}
		}
		/// <summary>
		/// Replaces the entry for the slot with a new UnitInfo on the transform picked from the
		/// position table. An index of -1 means the devil's own Index. OnEntry runs only when the
		/// panel is already active.
		/// </summary>
		public void Refresh( ModelDevil	devil, int index = -1 ) {
			if( index == -1 ) {
				index	= devil.Index;
			}
			if( devil.IsPlayer == true ) {
				int	trsIndex	= playerPosTable_[devil.Group.Length - 1, index];
				playerInfos_[index]	= new Model.UnitInfo( devil, playerRoot_[trsIndex] );
				if( IsActive() == true ) {
					playerInfos_[index].Item.OnEntry();
				}
			} else {
				int	trsIndex	= enemyPosTable_[devil.Group.Length - 1, index];
				enemyInfos_[index]	= new Model.UnitInfo( devil, enemyRoot_[trsIndex] );
				if( IsActive() == true ) {
					enemyInfos_[index].Item.OnEntry();
				}
			}
		}
		/// <summary>
		/// Walks slots 0 to Length - 1 in step with group, so the info arrays must be at least as
		/// long as the group.
		/// </summary>
		public void UpdateGroup( ModelGroup group, bool isHit, bool isMpCost ) {
			for( int i = 0, max = group.Length; i < max; ++i ) {
				if( group.IsPlayer == true ) {
					playerInfos_[i].Refresh( group[i], IsActive(), isHit, isMpCost );
				} else {
					enemyInfos_[i].Refresh( group[i], IsActive(), isHit, isMpCost );
				}
			}
		}
		/// <summary>
		/// Matches by Uniq rather than by slot and refreshes every entry with that Uniq; a null
		/// unit is ignored.
		/// </summary>
		public void UpdateUnit( ModelDevil unit ) {
			if( unit == null ) {
				return;
			}
			if( unit.IsPlayer == true ) {
				foreach( Model.UnitInfo item in playerInfos_ ) {
					if( item.Devil.Uniq != unit.Uniq ) {
						continue;
					}
					item.Refresh( unit, this.gameObject.activeSelf, true, false );
				}
			} else {
				foreach( Model.UnitInfo item in enemyInfos_ ) {
					if( item.Devil.Uniq != unit.Uniq ) {
						continue;
					}
					item.Refresh( unit, this.gameObject.activeSelf, true, false );
				}
			}
		}
		/// <summary>
		/// A null unit clears the active mark on both sides. Otherwise, only the entry on the
		/// unit's side whose Devil.Index equals unit.Index is marked, and the other side is
		/// cleared.
		/// </summary>
		public void SetActiveUnit(ModelDevil unit) {
			int index = -1;
			if (unit != null) {
				index = unit.Index;
			}
			else {
				SetUnitInfoActive(playerInfos_);
				SetUnitInfoActive(enemyInfos_);
				return;
			}

			if(unit.IsPlayer == true) {
				SetUnitInfoActive(playerInfos_, index);
				SetUnitInfoActive(enemyInfos_);
			}
			else {
				SetUnitInfoActive(playerInfos_);
				SetUnitInfoActive(enemyInfos_, index);
			}
		}
		public bool	IsActive() {
			return( gameObject.activeSelf );
		}

		private void	Setup() {
			GameManager				bManager	= GameManager.Instance;
			Peltevex.Scenes.Battle.Model	battleModel	= bManager.Model;
			// Zero anchoredPosition and sizeDelta make the rect match its anchors; the panel is
			// then built and left hidden until Show.
			transform.localScale		= Vector3.one;
			RectTransform			rTrans		= GetComponent<RectTransform>();
			rTrans.anchoredPosition		= Vector2.zero;
			rTrans.sizeDelta			= Vector2.zero;

			// 自分
			SetupPlayer( battleModel.PlayerGroup );

			// 敵
			SetupEnemy( battleModel.EnemyGroup );

			gameObject.SetActive( false );
		}
		private void SetupPlayer( ModelGroup group ) {
			// Destroys the old item objects before reallocating, so a rebuild leaves no stale
			// items; slots are filled by loop position i.
			if( playerInfos_ != null ) {
				for( int i = 0, max = playerInfos_.Length; i < max; ++i ) {
					Destroy( playerInfos_[i].Item.gameObject );
				}
			}
			playerInfos_	= new Model.UnitInfo[group.Length];
			for( int i = 0, max = group.Length; i < max; ++i ) {
				Refresh( group[i], i );
			}
		}
		private void SetupEnemy( ModelGroup group ) {
			if( enemyInfos_ != null ) {
				for( int i = 0, max = enemyInfos_.Length; i < max; ++i ) {
					Destroy( enemyInfos_[i].Item.gameObject );
				}
			}
			enemyInfos_	= new Model.UnitInfo[group.Length];
			for( int i = 0, max = group.Length; i < max; ++i ) {
				// Enemy slots come from each devil's Index rather than from the loop position.
				Refresh( group[i] );
			}
		}
		private void SetUnitInfoActive(Model.UnitInfo[] info, int index = -1) {
			foreach (Model.UnitInfo item in info) {
				item.SetActive(index != -1 ? item.Devil.Index == index : false, gameObject.activeSelf);
			}
		}
		/// <summary>
		/// Used by the close button: it goes through the animated Hide with isButtonHide false.
		/// </summary>
		private void	Close() {
			Hide();
		}
		private void	Close( bool isButtonHide, bool isCloseCall = true ) {
			// Returns when the panel is not shown, so a second close from the back key or the
			// coroutine does nothing.
			if( isShow_ == false ) {
				return;
			}
			TALVORA.Scene.BackKey.Unmount(this);
			GameManager.Instance.IsSituationShow = false;
			eventSituationOpen_.isOpen = false;
			EventManager.SafeTrigger(eventSituationOpen_);
			gameObject.SetActive( false );
			isShow_		= false;
			if( OnClosed != null && isCloseCall ) {
				OnClosed( isButtonHide );
			}
		}

		private IEnumerator DoHide( bool isButtonHide, bool isCloseCall = true ) {
			while( hideTimer_ > 0.0f ) {
				hideTimer_ -= Time.deltaTime;
				yield return( null );
			}
			Close( isButtonHide, isCloseCall );
			hideTimer_	= 0.0f;
		}

		public void OnBackKey() {
			// The back key closes at once, with no out animation.
			Hide( true );
		}
		private void Awake() {
		}
		private void Start () {
			closeButton_.onClick.AddListener( () => {
				Close();
			});

			EventManager.Instance.AddListener<EventSituationDamage>(this, (EventSituationDamage instance) => {
				// Ignores damage while the panel is hidden, then shows it on each matching entry
				// on both sides.
				if (this.gameObject.activeInHierarchy == false) {
					return;
				}
                foreach( Model.UnitInfo item in playerInfos_ ) {
					if (item.Devil.Uniq != instance.uniq) {
						continue;
					}
					item.Item.ShowDamage(instance.damage);
				}
                foreach (Model.UnitInfo item in enemyInfos_) {
					if (item.Devil.Uniq != instance.uniq) {
						continue;
					}
					item.Item.ShowDamage(instance.damage);
				}
			});
		}
		private void Update () {
		}
		void OnDestroy() {
			// Removes the listeners registered in Start with this object as owner.
			EventManager.SafeAllRemove(this);
		}
		void OnEnable() {
			// In light mode, enabling and disabling the panel raise the matching light render
			// events.
			if( GameManager.IsLightMode ) {
				EventManager.SafeTrigger(EventChangeLightRedner.CreateEnable());
			}
		}
		void OnDisable() {
			if( GameManager.IsLightMode ) {
				EventManager.SafeTrigger(EventChangeLightRedner.CreateDisable());
			}
		}
	}
}
