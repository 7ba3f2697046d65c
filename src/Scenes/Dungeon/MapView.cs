/*
 * Draws the dungeon minimap as UI objects under content. Each add method instantiates a prefab at
 * ToMap of a world position, and UpdatePosition scales and scrolls content on every LateUpdate
 * once InitMapMove has set isMove. In small mode content is shifted by the negated player
 * position, so the camera's spot stays fixed. In large mode content is scaled by largeScale and
 * shifted by half the stage size, which SetStageSize must provide. The button wired in Awake calls
 * toggleMode to switch between the modes. PlaySkillOpenEffect shows an effect for skillOpenTime
 * seconds, then reports the map-open skill type.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Dungeon {
	/// <summary>
	/// Minimap. A world position is placed at (x, z) / grid_size cells of cellSize pixels, and the
	/// content scrolls so that the player stays in the middle; the large mode shows the whole floor.
	/// </summary>
	public class MapView : MonoBehaviour {
		// 召喚師スキル(マップ解放)
		private const int SKILL_TYPE_MAP_OPEN = 52;

		[SerializeField] private Animator		anim;
		[SerializeField] private CanvasGroup	canvas;
		[SerializeField] private RectTransform	mapRect;
		[SerializeField] private RectTransform	content;
		[SerializeField] private float			cellSize = 16.0f;
		[SerializeField] private float			largeScale = 0.5f;

		[SerializeField] private GameObject		floorObj;
		[SerializeField] private GameObject		wallObj;
		[SerializeField] private GameObject		doorObj;
		[SerializeField] private GameObject		damageObj;
		[SerializeField] private GameObject		darkObj;
		[SerializeField] private GameObject		warpObj;
		[SerializeField] private GameObject		rotObj;
		[SerializeField] private GameObject		bossRoomObj;
		[SerializeField] private GameObject		stairsObj;
		[SerializeField] private GameObject		treasureObj;
		[SerializeField] private GameObject		healObj;
		[SerializeField] private GameObject		healUsedObj;
		[SerializeField] private GameObject		soulObj;
		[SerializeField] private GameObject		raidObj;
		[SerializeField] private GameObject		boxObj;
		[SerializeField] private GameObject		trapObj;
		[SerializeField] private GameObject		cancelTrapObj;

		[SerializeField] private GameObject		skillOpenEffect;
		[SerializeField] private float			skillOpenTime = 2.0f;

		[SerializeField] public UnityEngine.UI.Button	btnMapChange;
		[SerializeField] public RectTransform			plView;

		public float			grid_size = 1.0f;
		public CameraControl	cam;

		private bool	isLarge = false;
		private bool	isMove = false;
		/// <summary>
		/// Stage size in map pixels, set by SetStageSize. It stays zero until then, so large mode
		/// gives an anchoredPosition of zero.
		/// </summary>
		private Vector2	stageSize = Vector2.zero;

		void Awake() {
			btnMapChange.onClick.AddListener( toggleMode );
		}

		void LateUpdate() {
			if( isMove ) {
				UpdatePosition();
			}
		}

		public void Show() {
			canvas.alpha = 1.0f;
			canvas.blocksRaycasts = true;
		}

		public void Hide() {
			canvas.alpha = 0.0f;
			canvas.blocksRaycasts = false;
		}

		public void InitMapMove() {
			// Enables per-frame updates and places the map at once, so the first frame is already
			// positioned.
			isMove = true;
			UpdatePosition();
		}

		public bool insideRect( Vector2 pos ) {
			return RectTransformUtility.RectangleContainsScreenPoint( mapRect, pos, null );
		}

		public void SetStageSize( int sx , int sy ) {
			// Example: a 20 x 30 stage with cellSize 16 gives a 320 x 480 content area.
			stageSize = new Vector2( sx, sy ) * cellSize;
			content.sizeDelta = stageSize;
		}

		public void toggleMode() {
			isLarge = !isLarge;
			anim.SetTrigger( isLarge ? "large" : "small" );
			UpdatePosition();
		}

		public void ResetMapMode() {
			isLarge = false;
			anim.SetTrigger( "small" );
			UpdatePosition();
		}

		public void PlaySkillOpenEffect( Action<int> skill_callback ) {
			StartCoroutine( SkillOpenProc( skill_callback ) );
		}

		public GameObject	addFloor( Vector3 pos )						{ return Add( floorObj, pos, Quaternion.identity ); }
		public GameObject	addWall( Vector3 pos , Quaternion rot )		{ return Add( wallObj, pos, rot ); }
		public GameObject	addDoor( Vector3 pos , Quaternion rot )		{ return Add( doorObj, pos, rot ); }
		public GameObject	addDamage( Vector3 pos )					{ return Add( damageObj, pos, Quaternion.identity ); }
		public GameObject	addDark( Vector3 pos )						{ return Add( darkObj, pos, Quaternion.identity ); }
		public GameObject	addWarp( Vector3 pos )						{ return Add( warpObj, pos, Quaternion.identity ); }
		public GameObject	addRot( Vector3 pos )						{ return Add( rotObj, pos, Quaternion.identity ); }
		public GameObject	addBossRoom( Vector3 pos )					{ return Add( bossRoomObj, pos, Quaternion.identity ); }
		public GameObject	addStairs( Vector3 pos )					{ return Add( stairsObj, pos, Quaternion.identity ); }
		public GameObject	addTreasure( Vector3 pos )					{ return Add( treasureObj, pos, Quaternion.identity ); }
		public GameObject	addHeal( Vector3 pos )						{ return Add( healObj, pos, Quaternion.identity ); }
		public GameObject	addHealUsed( Vector3 pos )					{ return Add( healUsedObj, pos, Quaternion.identity ); }
		public GameObject	addSoul( Vector3 pos )						{ return Add( soulObj, pos, Quaternion.identity ); }
		public GameObject	addRaid( Vector3 pos )						{ return Add( raidObj, pos, Quaternion.identity ); }
		public GameObject	addBox( Vector3 pos )						{ return Add( boxObj, pos, Quaternion.identity ); }
		public GameObject	addTrap( Vector3 pos )						{ return Add( trapObj, pos, Quaternion.identity ); }
		public GameObject	addCancelTrap( Vector3 pos )				{ return Add( cancelTrapObj, pos, Quaternion.identity ); }

		private GameObject Add( GameObject obj, Vector3 pos, Quaternion rot ) {
			// Passing false keeps the prefab's local layout under content instead of preserving
			// its world position.
			GameObject gob = Instantiate( obj, content, false );
			gob.transform.localPosition = ToMap( pos );
			// World yaw about Y becomes a negated Z rotation on the flat map; a 90-degree yaw
			// gives -90.
			gob.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, -rot.eulerAngles.y );
			return gob;
		}

		private Vector2 ToMap( Vector3 pos ) {
			// World Y is dropped. Example: with grid_size 2 and cellSize 16, world (4, y, 6) maps
			// to (32, 48).
			return new Vector2( pos.x, pos.z ) / grid_size * cellSize;
		}

		// 大きい時は全体、小さい時はプレイヤーが中心
		private void UpdatePosition() {
			float scale = isLarge ? largeScale : 1.0f;
			// Scale is applied before the camera check, so a mode change still rescales content
			// when cam is unset.
			content.localScale = new Vector3( scale, scale, 1.0f );
			if( cam == null ) {
				return;
			}
			Vector2 pl = ToMap( cam.transform.position );
			plView.anchoredPosition = pl;
			plView.localRotation = Quaternion.Euler( 0.0f, 0.0f, -cam.CameraTransform.eulerAngles.y );
			// The offset is multiplied by scale because pl and stageSize are unscaled content
			// units. Example: in large mode, a 320 x 480 stage with largeScale 0.5 gives (-80,
			// -120).
			content.anchoredPosition = -( isLarge ? stageSize * 0.5f : pl ) * scale;
		}

		private IEnumerator SkillOpenProc( Action<int> skill_callback ) {
			skillOpenEffect.SetActive( true );
			yield return new WaitForSeconds( skillOpenTime );
			skillOpenEffect.SetActive( false );
			if( skill_callback != null ) {
				// The callback gets the map-open skill type only after the effect has been hidden
				// again.
				skill_callback( SKILL_TYPE_MAP_OPEN );
			}
		}
	}
}
