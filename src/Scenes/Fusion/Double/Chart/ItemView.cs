/*
 * A chart cell or header button. It loads a prefab by type, shows a name, forwards clicks to
 * onClick, and tracks a selection state alongside its animator triggers. Corners toggle between
 * normal and selected, while normal items step ItemNormal → ItemSelected0 → ItemSelected1 on
 * select and back one step on deselect.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Fusion.Double.Chart
{
	public class ItemView : MonoBehaviour
	{
		public enum Type
		{
			Corner,
			Vertical,
			Horizontal,
			Normal,
		}

		public enum State
		{
			CornerNormal,
			CornerSelceted,
			ItemNormal,
			ItemSelected0,
			ItemSelected1,
		}

		public Action onClick;

		[SerializeField] Animator               anim;
		[SerializeField] Text                   raceTxt;
		[SerializeField] Button					btn;

		State status;
		public State Status
		{
			get { return this.status; }
			set { this.status = value; }
		}

		public static ItemView Create(string name, Transform contentRoot, Type type)
		{
			string path = string.Empty;
			// Type values outside the enum fall through to the normal item prefab.
			switch (type)
			{
				default:
				case Type.Normal:		path = "Prefabs/Fusion/Double/Chart/chart_item";					break;
				case Type.Corner:		path = "Prefabs/Fusion/Double/Chart/chart_corner_farst_item";		break;
				case Type.Horizontal:	path = "Prefabs/Fusion/Double/Chart/chart_corner_vertical_item";	break;
				case Type.Vertical:		path = "Prefabs/Fusion/Double/Chart/chart_corner_horizontal_item";	break;
			}

			var item = Sys.UI.Manager.Create<ItemView>(path, contentRoot, "fusion_double_chart");
			item.Setup(name, type);

			return item;
		}

		public void Select(bool on)
		{
			// The animator trigger fires on every call whatever the state. Selecting at
			// ItemSelected1 or CornerSelceted leaves the state unchanged, as does deselecting at a
			// normal state.
			if (on)
			{
				anim.SetTrigger("select");

				switch (status)
				{
					case State.CornerNormal:
						Status = State.CornerSelceted;
						break;

					case State.ItemNormal:
						Status = State.ItemSelected0;
						break;

					case State.ItemSelected0:
						Status = State.ItemSelected1;
						break;
				}
			}
			else
			{
				anim.SetTrigger("normal");

				switch (status)
				{
					case State.CornerSelceted:
						Status = State.CornerNormal;
						break;

					case State.ItemSelected0:
						Status = State.ItemNormal;
						break;

					case State.ItemSelected1:
						Status = State.ItemSelected0;
						break;
				}
			}
		}



		//descriptions
		void Setup(string name, Type type)
		{
			// The text, button and animator are each optional and are skipped when absent.
			if (raceTxt != null)
			{
				raceTxt.text = name;
			}

			if (btn != null)
			{
				btn.onClick.AddListener(
					() =>
					{
						if (onClick != null)
							onClick();
					});
			}

			if (anim != null)
			{
				anim.SetTrigger("entry");
			}

			// Normal cells start at ItemNormal; every other type starts at CornerNormal.
			switch (type)
			{
				case Type.Normal:
					Status = State.ItemNormal;
					break;

				default:
					Status = State.CornerNormal;
					break;
			}
		}
	}
}
