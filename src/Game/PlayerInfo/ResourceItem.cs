/*
 * Shows one resource counter in the player resource bar. It displays the value as localized
 * "num/max" text with a fill gauge, or as a number animated by a CountUp component, plus an icon
 * loaded by path. For stamina types it also wires a button that opens a popup showing the
 * remaining recovery time. Create instantiates the prefab and runs Setup with the entry animation,
 * and Refresh reruns Setup with the stored type and name but no animation. Awake subscribes to the
 * three static StaminaTimer rest-time events and OnDestroy removes them. SetRestTime passes a new
 * time to the popup only when the event's type matches this item and the popup is active.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http;
using Peltevex.Common;
using TALVORA.uGUI;
using Peltevex.Common.UI;

namespace Peltevex.Game.PlayerInfo
{
	public class ResourceItem : MonoBehaviour 
	{
		/// <summary>
		/// Seconds given to CountUp for animating a plain number toward its value; not used when a
		/// max is shown.
		/// </summary>
		private const float countUpTime = 0.8f;

		/// <summary>
		/// Stays null until Setup requests an icon, because only the icon branch assigns
		/// trsTargetIcon.
		/// </summary>
		public Transform TrsEffectTarget { get { return trsTargetIcon; } }
    
		public Transform TrsPopup { get { return trsPop; } }

		public ResourceType Type { get { return this_type; } }

		/// <summary>
		/// Holds the CountUp added by the most recent Setup that had num_max &lt;= 0; it is null if
		/// every Setup so far used a positive max.
		/// </summary>
		public CountUp Count { get { return count_up; } }

		[SerializeField]
		private Animator anim;
		[SerializeField]
		private Text txtValue;
		[SerializeField]
		private PopupView popView;
		[SerializeField]
		private Button btn;
		/// <summary>
		/// Indexed by color_idx in Setup, which uses indices up to 7, so the array needs at least 8
		/// entries for those types.
		/// </summary>
		[SerializeField]
		private Color[] colors;

		[SerializeField]
		private Transform trsPop;
		[SerializeField]
		private Image gauge;
		[SerializeField]
		private RawImage rimg;

		private Transform trsTargetIcon;

		private string resourceName_ = string.Empty;

		private ResourceType this_type;

		private CountUp count_up;

		/// <summary>
		/// Instantiates the prefab at item_path under root and runs Setup with is_anim true, so the
		/// "entry" trigger fires once on creation.
		/// </summary>
		public static ResourceItem Create(Transform root, string item_path, ResourceType type, int num, int num_max = -1, string resourceName = "")
		{
			var item = Sys.UI.Manager.Create<ResourceItem>(item_path, root, null, null, Layer.UI, false);
			item.Setup(type, num, num_max, true, true, resourceName);
			return item;
		}

		public void Refresh(int num, int num_max = -1)
		{
			// Reuses the type and resource name stored by the first Setup, so only the numbers
			// change on refresh.
			Setup(this_type, num, num_max, false, false, resourceName_);
		}

    	public void PopupAp(int value)
		{
			popView.PopupValue(value);
		}

		private void Setup(ResourceType type, int num, int num_max, bool first, bool is_anim = false, string resourceName = "")
		{
			this_type = type;
			resourceName_ = resourceName;
			
			//数値
			if (num_max > 0)  {
				txtValue.text = TALVORA.Text.Manager.GetText("game_num_slash_max", num, num_max);
			} else {
				count_up = gameObject.AddComponent<CountUp>();
				count_up.Setup(num, countUpTime, (int val)=> {
					txtValue.text = val.ToString();
				});
			}
			//ゲージ
			SetGauge(num, num_max);
			
			//共通部分
			string icon_name = string.Empty;
			// Stamina types replace any earlier click handler so repeated Setup calls do not stack
			// listeners. The popup is seeded with the current rest time from StaminaTimer.
			if(type == ResourceType.AP || type == ResourceType.PvP || type == ResourceType.DP)
			{
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(() => 
				{					
					popView.Setup();
				}); 

				switch (type) {
				case ResourceType.AP:
					icon_name = "ap";
					popView.Refresh(StaminaTimer.RestTimeAp);
					break;
				case ResourceType.PvP:
					icon_name = "pp";
					popView.Refresh(StaminaTimer.RestTimePp);
					break;
				case ResourceType.DP:
					icon_name = "dp";
					popView.Refresh(StaminaTimer.RestTimeDp);
					break;
				}
			}
			else
			{
				// -1 means the text color is left unchanged; Free and any type not listed take
				// that path.
				int color_idx = -1;
				switch (type) {
				case ResourceType.CP:
					color_idx = 0;
					icon_name = "cp";
					break;
				case ResourceType.Gold:
					color_idx = 1;
					icon_name = "gold";
					break;
				case ResourceType.Mag:
					color_idx = 2;
					icon_name = "magnetite";
					break;
				case ResourceType.Reward:
					color_idx = 3;
					icon_name = "warresult";
					break;
				case ResourceType.Fame:
					color_idx = 4;
					icon_name = "fame";
					break;
				case ResourceType.Ticket:
					color_idx = 5;
					icon_name = "karma";
					break;
				case ResourceType.ApRecover:
					color_idx = 6;
					icon_name = "ap_recover";
					break;
				case ResourceType.PpRecover:
					color_idx = 7;
					icon_name = "pp_recover";
					break;
				case ResourceType.DpRecover:
					color_idx = 7;
					icon_name = "pp_recover";
					break;
				case ResourceType.Free:
					icon_name = " ";
					break;
				}

				if (color_idx != -1)
				{
					txtValue.color = colors[color_idx];
				}				
			}

			// Types that set no icon name skip loading. Free sets a single space so it passes this
			// check, and it then loads from the caller-supplied resource name instead of an item
			// icon path.
			if(!string.IsNullOrEmpty (icon_name))
			{
				var path = string.Empty;
				if(type != ResourceType.Free){
					path = Common.Static.GetImageFilePath(Common.Static.Icon.Item, icon_name);
				}else{
					path = resourceName_;
				}
				
				ImageLoader.Request(rimg, path);
				trsTargetIcon = rimg.transform;
			}

			if(is_anim){
				anim.SetTrigger("entry");
			}
        }

		public void OnRestart()
		{
			anim.SetTrigger("entry");
		}

		public void OnAdd(int value)
		{
		}

		/// <summary>
		/// Example: 30 of 60 gives 0.5, and 200 of 150 clamps to 1. A max of 0 or below gives 0,
		/// which avoids dividing by zero.
		/// </summary>
		private void SetGauge(int num, int num_max)
		{
			if(gauge == null){
				return;
			}

			float rate = 0;
			if (num_max > 0) {
				rate = (float)num / num_max;
			}
			rate = Mathf.Clamp01 (rate);

			gauge.fillAmount = rate;
		}

		private void OnChangedRestTimeAp(long tm)
		{
			SetRestTime (tm, ResourceType.AP);
		}

		private void OnChangedRestTimePp(long tm)
		{
			SetRestTime(tm, ResourceType.PvP);
		}

		private void OnChangedRestTimeDp(long tm)
		{
			SetRestTime(tm, ResourceType.DP);
		}

		/// <summary>
		/// Every item receives all three timer events, so the type check keeps each one to its own
		/// resource. Updates are also skipped while the popup is hidden.
		/// </summary>
		private void SetRestTime(long tm, ResourceType type)
		{
			if (popView == null) {
				return;
			}
			if (this_type != type) {
				return;
			}
			if (!popView.isActiveAndEnabled) {
				return;
			}
			popView.Refresh(tm);
		}

		/// <summary>
		/// These events are static, so the matching removal in OnDestroy is needed or the events
		/// keep references to destroyed items.
		/// </summary>
		private void Awake() {
			StaminaTimer.onChangedRestTimeAp += OnChangedRestTimeAp;
			StaminaTimer.onChangedRestTimePp += OnChangedRestTimePp;
			StaminaTimer.onChangedRestTimeDp += OnChangedRestTimeDp;
		}

		private void OnDestroy()
		{
			StaminaTimer.onChangedRestTimeAp -= OnChangedRestTimeAp;
			StaminaTimer.onChangedRestTimePp -= OnChangedRestTimePp;
			StaminaTimer.onChangedRestTimeDp -= OnChangedRestTimeDp;
		}
	}
}
