/*
 * Lays out one row of up to NUM devil icons taken from a shared devil array, starting at a given
 * offset, and reuses icon objects across calls. Each icon's click and long press are passed on to
 * the row's onClick and onLongPress callbacks, and the click also passes the icon that was tapped.
 */
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Utility;

namespace Peltevex.Scenes.Fusion
{
	public class LineView : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private UnityEngine.Transform[] trsDevilArray;
		/// <summary>
		/// One slot per row position. A slot stays null until a devil first fills it; after that it
		/// is reused or hidden, never destroyed here.
		/// </summary>
		private IconSBtnView[] icons = new IconSBtnView[NUM];
		public const int NUM = 8;
		public System.Action<SCDevil, IconSBtnView> onClick;
		public System.Action<SCDevil> onLongPress;

		public Peltevex.Game.Devil.IconSBtnView[] Icons { get { return icons; } }
		public void Setup(SCDevil[] devils, int idx, IconSBtnView.ViewType type)
		{
			// Example: with 19 devils and idx 16, slots 0 to 2 show devils 16 to 18, and slots 3
			// to 7 are hidden if they already exist.
			for (var i = 0; i<NUM; i++)
			{
				var j = i + idx;
				if (j >= devils.Length)
				{
					if (icons[i] != null)
					{
						icons[i].gameObject.SetActive(false);
					}
				}
				else
				{
					var count = false;
					SCParty party = null;
					if (icons[i] != null)
					{
						// A reused icon is reparented to its slot, reactivated and cleared before
						// Setup, so state from the previous devil does not carry over.
						ObjectUtil.setParent(icons[i].GetComponent<UnityEngine.RectTransform>(), trsDevilArray[i]);
						icons[i].gameObject.SetActive(true);
						icons[i].Clear(devils[j]);
						icons[i].Setup( devils[j], party, null, type, count,true);
					}
					else
					{
						icons[i] = IconSBtnView.Create(devils[j], party, type, count, trsDevilArray[i]);
					}

					// A lambda that used icons[i] would read i after the loop has ended, when it
					// equals NUM, so the icon is copied into a local for each iteration.
					var _icon = icons[i];

					// The handlers read onClick and onLongPress when they are called, so callbacks
					// assigned after Setup still take effect.
					icons[i].onClick = (SCDevil _devil) =>
					{
						if (onClick != null)
						{
							onClick(_devil, _icon);
						}
					};

					icons[i].onLongPress = (SCDevil _devil) =>
					{
						if (onLongPress != null)
						{
							onLongPress(_devil);
						}
					};
				}
			}
		}
	}
}
