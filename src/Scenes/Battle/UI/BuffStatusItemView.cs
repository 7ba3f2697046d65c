/*
 * Shows one icon that cycles through the nonzero attack, defence and agility levels. set stores a
 * level and redraws only when that type is the one on screen. setNext moves round-robin to the
 * next nonzero type, and hides the icon when all three are zero. setImage takes buff sprites from
 * sources_ indexes 0–2 and debuff sprites from 3–5.
 */
using TALVORA.uGUI;
using Peltevex.Utility;
using UnityEngine;
using Sys = Peltevex.Sys.UI;
using Utility = Peltevex.Utility;

namespace Peltevex.Scenes.Battle.UI
{
	public class BuffStatusItemView : FlipImage
	{
		public const int Type_Attack = 0;
		public const int Type_Defence = 1;
		public const int Type_Agility = 2;
		public const int Type_Max = 3;
		public UnityEngine.UI.Image destination_;
		public UnityEngine.UI.Text textBuff_;
		public UnityEngine.UI.Text textDebuff_;
		private int currentShow_;
		private sbyte[] levels_ = new sbyte[4];

		public static BuffStatusItemView Create(UnityEngine.Transform root)
		{
			var item = Sys.UI.Manager.Create<BuffStatusItemView>(ResourcePath.createUI("battle_buff_icon"), root, "battle", (string)null, Layer.UI, false);
			item.transform.localPosition = UnityEngine.Vector3.zero;
			item.initialize();
			return item;
		}

		protected override void initialize()
		{
			base.initialize();
		}

		public void set(int type, int level)
		{
			levels_[type] = (sbyte)level;
			// Changes to other types are not drawn now; they appear when the cycle reaches them.
			if(type == currentShow_)
			{
				if(level == 0)
				{
					setNext();
				}
				else
				{
					setImage();
					// Reached only for nonzero levels, so this chooses between the buff text and
					// the debuff text.
					var turnup = 0 <= levels_[type];
					textBuff_.gameObject.SetActive(turnup);
					textDebuff_.gameObject.SetActive(!turnup);
				}
			}
		}

		public void update()
		{
			if(!isShow())
			{
				// Type_Max is never a real slot, so setNext always sees a change and redraws the
				// first nonzero type.
				currentShow_ = Type_Max;
				setNext();
			}
		}

		protected override void show()
		{
			base.show();
			var turnup = 0 <= levels_[currentShow_];
			textBuff_.gameObject.SetActive(turnup);
			textDebuff_.gameObject.SetActive(!turnup);
		}

		protected override void setImage()
		{
			var type = currentShow_;
			var level = levels_[type];
			if(0 <= level)
			{
				destination_.sprite = sources_[type];
				textBuff_.text = Utility.SharedStringBuilder.get().Append(level).ToString();
			}
			else
			{
				// Debuff sprites follow the three buff sprites. For example, an agility level of
				// -2 uses sources_[5] and displays "2".
				type += Type_Max;
				destination_.sprite = sources_[type];
				textDebuff_.text = Utility.SharedStringBuilder.get().Append(-level).ToString();
			}
		}

		protected override void setNext()
		{
			if(levels_[Type_Attack] == 0 && levels_[Type_Defence] == 0 && levels_[Type_Agility] == 0)
			{
				currentShow_ = 0;
				hide();
				return;
			}
			var prev = currentShow_;
			// The search starts after the current type and wraps at Type_Max. For example, with
			// levels {2,0,-1} and type 0 on screen, it skips 1 and picks 2. If only the current
			// type is nonzero, the loop returns to it and nothing is redrawn.
			var i = currentShow_ + 1;
			for(;;)
			{
				if(Type_Max <= i)
				{
					i = 0;
				}
				if(i == currentShow_)
				{
					break;
				}
				if(levels_[i] != 0)
				{
					currentShow_ = i;
					break;
				}
				++i;
			}
			if(currentShow_ == prev)
			{
				return;
			}
			setImage();
			show();
		}
	}
}
