/*
 * Swings a pair of door leaves open or shut by easing their world rotations toward targets built
 * from the parent's yaw. Open and Close only set the targets and a flag. Update then lerps both
 * leaves each frame until the left leaf is within 0.1 degrees of its target.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TALVORA.Common;
using TALVORA.Http;
using Facebook.Unity;

namespace Peltevex
{
	namespace Scenes { namespace Dungeon
	{
		public class Door:MonoBehaviour
		{
			[SerializeField] private Transform door_l;
			[SerializeField] private Transform door_r;
			private Quaternion rot_l;
			private Quaternion rot_r;
			private bool open;
			private bool close;
			public static float doorOpenRate = 0.25f;
			public static float doorCloseRate = 0.5f;

			/// <summary>
			/// inside picks the swing side: when true the left leaf targets parent yaw +120 and the
			/// right yaw -120, and otherwise the signs are swapped. For example, a parent yaw of 90
			/// gives 210 and -30.
			/// </summary>
			public void Open(bool inside)
			{
				var ry = door_l.parent.rotation.eulerAngles.y; // 向きはドアをセットしたオブジェクトの向き

				if(inside)
				{
					this.rot_l = Quaternion.Euler(0,ry + 120, 0);
					this.rot_r = Quaternion.Euler(0,ry - 120, 0);
				}
				else
				{
					this.rot_l = Quaternion.Euler(0,ry - 120, 0);
					this.rot_r = Quaternion.Euler(0,ry + 120, 0);
				}

				open=true;
			}

			public void Close()
			{
				var ry = door_l.parent.rotation.eulerAngles.y;
				rot_l = Quaternion.Euler(0,ry, 0);
				rot_r = Quaternion.Euler(0,ry, 0);
				close=true;
			}

			public void CloseImmidiate()
			{
				var ry = door_l.parent.rotation.eulerAngles.y;
				rot_l = Quaternion.Euler(0,ry, 0);
				rot_r = Quaternion.Euler(0,ry, 0);
				door_l.rotation  = rot_l;
				door_r.rotation  = rot_r;
			}

			/// <summary>
			/// Close supplies the shut targets and the leaves are snapped to them, so the door
			/// starts closed. The close flag left set by Close is cleared on the next Update,
			/// because the leaf is already at its target.
			/// </summary>
			private void Awake()
			{
				Close();
				door_l.rotation  = rot_l;
				door_r.rotation  = rot_r;
			}

			private void Start()
			{
			}

			private void Update()
			{
				if(open || close)
				{
					float rate = 1;
					if(open ) rate = doorOpenRate;
					// If both flags are set, the close rate wins because it is assigned last. Each
					// frame covers a fixed share of the remaining angle, so a rate of 0.25 turns a
					// 120-degree gap into 90.
					if(close) rate = doorCloseRate;
					door_l.rotation  = Quaternion.Lerp(door_l.rotation, rot_l, rate);
					door_r.rotation  = Quaternion.Lerp(door_r.rotation, rot_r, rate);

					if( Mathf.Abs(door_l.rotation.eulerAngles.y - rot_l.eulerAngles.y) < 0.1f)
					{
						if(open ) open  = false;
						if(close) close = false;
					}
				}
			}

			private void OnDestroy()
			{
			}
		}
	}}

}
