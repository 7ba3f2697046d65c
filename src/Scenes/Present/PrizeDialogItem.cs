/*
 * Creates one text line for the prize dialog from the txt_item prefab under the given transform.
 * For social prizes, or when msg is null or empty, it formats "present_get_social" with the
 * prize's icon tag, name and count; otherwise it shows msg unchanged.
 */
using UnityEngine;
using TALVORA.uGUI;

namespace Peltevex
{
	namespace Scenes
	{
		namespace Present
		{
			public class PrizeDialogItem : MonoBehaviour
			{
				[SerializeField]
				TextWithRawImage txt_desc;

				public static PrizeDialogItem Create(Http.Prize.SCPrize prize, string msg, Transform trs, bool is_social = false)
				{
					PrizeDialogItem ret = Sys.UI.Manager.Create<PrizeDialogItem> (
						"Prefabs/Present/txt_item",
						trs,
						"present",
						null,
						Layer.UI,
						false);
					ret.Setup (prize, msg, is_social);
					return ret;
				}

				void Setup(Http.Prize.SCPrize prize, string msg, bool is_social)
				{
					if (is_social || string.IsNullOrEmpty (msg)) {
						TextManager.SetTextRaw (
							txt_desc, 
							TALVORA.Text.Manager.GetText ("present_get_social", PrizeToName (prize), prize.num));
					} else {
						txt_desc.text = msg;
					}
				}

				/// <summary>
				/// The icon tag is placed before the name so the icon renders inline in the
				/// formatted text.
				/// </summary>
				string PrizeToName(Http.Prize.SCPrize prize)
				{
					string t;
					string name;

					Common.Context.PrizeToLocalizeIconTag (prize, out t);
					Common.Context.PrizeToName (prize, out name);

					return t + name;
				}
			}
		}
	}
}
