/*
 * Shows one status icon at a time from a flag set of active statuses. setAilment stores the set,
 * setNext moves currentDisp_ to the next set flag after the one shown (wrapping around), and
 * setImage maps that flag to a sprite.
 */
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Battle.UI
{
	public class AilmentView : FlipImage
	{
		public Image destination_;

		private Const.Devil.Status currentDisp_;

		/// <summary>
		/// Starts at BadNone, so initialize's setAilment(BadNone) leaves it unchanged and does not
		/// call setNext.
		/// </summary>
		private Const.Devil.Status ailment_ = Const.Devil.Status.BadNone;

		public static AilmentView Create(UnityEngine.Transform root)
		{
			AilmentView ailmentView = Manager.Create<AilmentView>(ResourcePath.createUI("battle_ailment"), root, "battle");
			ailmentView.initialize();
			return ailmentView;
		}

		protected override void initialize()
		{
			base.initialize();
			setAilment(Const.Devil.Status.BadNone);
			currentDisp_ = Const.Devil.Status.BadNone;
			base.gameObject.SetActive(true);
		}

		public void setAilment(Const.Devil.Status ailment)
		{
			if (ailment_ != ailment)
			{
				ailment_ = ailment;
				setNext();
			}
		}

		protected override void setImage()
		{
			// Flags without a case leave the current sprite in place, and SetNativeSize runs
			// either way.
			switch (currentDisp_)
			{
			case Const.Devil.Status.Poison:
				destination_.sprite = sources_[0];
				break;
			case Const.Devil.Status.Charm:
				destination_.sprite = sources_[1];
				break;
			case Const.Devil.Status.Bind:
				destination_.sprite = sources_[2];
				break;
			case Const.Devil.Status.Close:
				destination_.sprite = sources_[3];
				break;
			case Const.Devil.Status.Curse:
				destination_.sprite = sources_[4];
				break;
			case Const.Devil.Status.Infirmity:
				destination_.sprite = sources_[5];
				break;
			case Const.Devil.Status.RepelPhys:
				destination_.sprite = sources_[6];
				break;
			case Const.Devil.Status.RepelMagic:
				destination_.sprite = sources_[7];
				break;
			case Const.Devil.Status.ChargePhys:
				destination_.sprite = sources_[9];
				break;
			case Const.Devil.Status.ChargeMagic:
				destination_.sprite = sources_[10];
				break;
			case Const.Devil.Status.ForceCritical:
				destination_.sprite = sources_[11];
				break;
			case Const.Devil.Status.Barrier:
				destination_.sprite = sources_[12];
				break;
			case Const.Devil.Status.Redia:
				destination_.sprite = sources_[13];
				break;
			case Const.Devil.Status.RepelAlmighty:
				destination_.sprite = sources_[14];
				break;
			case Const.Devil.Status.AvoidDeath:
				destination_.sprite = sources_[15];
				break;
			}
			destination_.SetNativeSize();
		}

		protected override void setNext()
		{
			// An empty set hides the icon and resets the shown flag.
			if (ailment_ == Const.Devil.Status.BadNone)
			{
				currentDisp_ = Const.Devil.Status.BadNone;
				hide();
				return;
			}
			Const.Devil.Status status = currentDisp_;
			// Walks the flags upward from the one after currentDisp_. After GoodMax, i becomes 1
			// and the shift makes the next value 2. The loop stops when it finds a flag in
			// ailment_ or comes back round to currentDisp_.
			for (int i = (int)currentDisp_ << 1; i != (int)currentDisp_; i <<= 1)
			{
				Const.Devil.Status status2 = (Const.Devil.Status)i;
				if ((status2 & ailment_) != 0)
				{
					currentDisp_ = status2;
					break;
				}
				if (status2 == Const.Devil.Status.GoodMax)
				{
					i = 1;
				}
			}
			// Redraws only when the shown flag changed; when currentDisp_ is the only flag set, a
			// call keeps it and skips the redraw.
			if (currentDisp_ != status)
			{
				setImage();
				show();
			}
		}
	}
}
