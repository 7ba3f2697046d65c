/*
 * Builds and drives the guild screen UI. Create instantiates the prefab, then Setup wires the
 * buttons, input fields and animation event to the public Action fields a controller assigns.
 * Every handler null-checks its Action when it fires, so the controller may assign or clear
 * callbacks at any time after Create. Report editing is set up only for leaders; for everyone else
 * the report input is hidden and its display field made read-only. After creation, the badges,
 * report text and activity ticker are changed only through the small public setters.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Http.Devil;

namespace Peltevex.Scenes.Guild
{
	public class View : Utility.MVC.View
	{
		public System.Action onClickMenu;
		public System.Action onClickLog;
		public System.Action onClickReport;
		public System.Action onClickMember;
		public System.Action<string> onEndEditReport;
		public System.Action<string> onEndEditChat;
		public System.Action onEntryTrigger;

		#region private

		[SerializeField] private RawImage rimgSymbol;						// 悪魔アイコン
		[SerializeField] private Button btnMenu;							// メニューボタン
		[SerializeField] private GameObject goBadgeMenu;					// バッジ(メニュー)
		[SerializeField] private Button btnLog;								// ログボタン
		[SerializeField] private GameObject goBadgeLog;						// バッジ(ログ)
		[SerializeField] private InputField inpReport;						// ギルドレポート入力
		[SerializeField] private InputField inpReportText;					// ギルドレポート入力(表示部)
		[SerializeField] private Button btnReport;							// ギルドレポートボタン
		[SerializeField] private GameObject goBadgeReport;					// バッジ(レポート)
		[SerializeField] private Button btnMember;							// メンバーボタン
		[SerializeField] private Transform trsBadgeMember;					// バッジ(メンバー)
		[SerializeField] private InputField inpChat;						// チャット入力
		[SerializeField] private Text txtName;								// ギルド名表示
		[SerializeField] private Text txtReport;							// ギルドレポート表示
		[SerializeField] private Animator anim;								// アニメーター
		[SerializeField] private ChatControl chat;							// 会話
		[SerializeField] private Common.Animation.EventReceiver evt;        // アニメーションイベントレシーバー
		[SerializeField] private TickerView tickerView;                     // テロップ
		[SerializeField] private Game.Devil.IllustView ilstView;            // ギルド悪魔表示

		/// <summary>
		/// Null until the first SetBadgeMember call creates it under trsBadgeMember; later calls
		/// reuse it through Setup.
		/// </summary>
		private Common.UI.Badge badge;
		private string[] activities;
		#endregion

		#region property
		public ChatControl Chat { get { return chat; } }
		/// <summary>
		/// The focus properties are write-only: each sets the control's GameObject tag to the value
		/// GetNodeTag returns for the given number.
		/// </summary>
		public int MenuFocus { set { btnMenu.tag = Game.Tutorial.Utility.GetNodeTag(value); } }
		public int ChatFocus { set { inpChat.tag = Game.Tutorial.Utility.GetNodeTag(value); } }
		public int SymbolFocus { set { rimgSymbol.tag = Game.Tutorial.Utility.GetNodeTag(value); } }
		#endregion

		public static View Create(string name, string report, int symbol, string[] activities, bool isLeader)
		{
			var view = Sys.UI.Manager.Create<View>("Prefabs/Guild/guild_ui", null, "guild", null, TALVORA.uGUI.Layer.UI, false);

			view.Setup(name, report, symbol, activities, isLeader);

			return view;
		}

		public void SetBadgeLog(bool value) { goBadgeLog.SetActive(value); }
		public void SetBadgeReport(bool value) { goBadgeReport.SetActive(value); }
		public void SetBadgeMenu(bool value) { goBadgeMenu.SetActive(value); }
		/// <summary>
		/// The first call creates the badge and later calls only update its value, so only one
		/// badge instance is ever made.
		/// </summary>
		public void SetBadgeMember(int value)
		{
			if(badge == null) {
				badge = Common.UI.Badge.Create(value, trsBadgeMember);
			}
			else {
				badge.Setup(value);
			}
		}

		// レポートの更新
		public void UpdateReport(string report) { txtReport.text = report; }
		
		// アニメーション再生
		public void PlayAnim(bool isFirst = true)
		{
			// isFirst true plays the "entry" trigger and false plays "entry_normal".
			string animName = "entry";
			if(!isFirst) animName = "entry_normal";
			anim.SetTrigger(animName);
		}

		// アクティビティ更新
		public void SetActivity(string[] data)
		{
			// A null or empty array returns early, so the ticker keeps whatever it showed before.
			if(data == null || data.Length <= 0) return;
			tickerView.Setup(data);
		}

		// セットアップ
		private void Setup(string name, string report, int symbol, string[] activities, bool isLeader)
		{
			// Each listener checks its Action when clicked, not when added, so callbacks assigned
			// after Create still run.
			btnMenu.onClick.AddListener(() =>
			{
				if(onClickMenu != null) onClickMenu();
			});
			btnLog.onClick.AddListener(() =>
			{
				if(onClickLog != null) onClickLog();
			});
			btnReport.onClick.AddListener(() =>
			{
				if(onClickReport != null) onClickReport();
			});
			btnMember.onClick.AddListener(() =>
			{
				if(onClickMember != null) onClickMember();
			});

			if(isLeader) {
				// A single filter is shared by both report fields. Returning '\0' rejects the
				// typed character. The length test looks at the text before the new character, so
				// a field already holding 32 characters still accepts one more and rejects from 33
				// on.
				var inputFilter = new InputField.OnValidateInput(delegate(string text, int charIndex, char addedChar){
					var result = Common.Static.CheckSurrogate(addedChar);
					if(!result) return '\0';
					if(addedChar == '\n') {
						// 改行は禁止
						return '\0';
					}
					if(text.Length > 32) {
						// 32文字を超えたらダメ
						return '\0';
					}
					return addedChar;
				});
				inpReportText.onValidateInput = inputFilter;
				inpReport.onValidateInput = inputFilter;
                // レポート入力
                var act = new UnityEngine.Events.UnityAction<string>((string _msg)=>{
                    if(onEndEditReport != null) onEndEditReport(_msg);
                    inpReport.text = string.Empty;
                    inpReportText.text = string.Empty;
                });
				// Both fields get the same action, so ending an edit in either one clears both.
				inpReport.onEndEdit.AddListener(act);
				inpReportText.onEndEdit.AddListener(act);
			}
			else {
				// リーダーでないとレポートできない
				inpReport.gameObject.SetActive(false);
				inpReportText.interactable = false;
			}

			// The chat filter likewise tests the length before the new character: 48 characters
			// still accept one more, and 49 or more reject everything.
			inpChat.onValidateInput = delegate(string text, int charIndex, char addedChar){
				var result = Common.Static.CheckSurrogate(addedChar);
				if(!result) return '\0';

				int len = text.Length;
				if(len > 48) {
					// 48文字を超えたらダメ
					return '\0';
				}
				// Counts existing newlines by the drop in length after removing them. For example,
				// "a\nb\nc" has length 5 and strips to 3, giving 2; typing another '\n' raises num
				// to 3 and is rejected.
				int num = len - text.Replace("\n", string.Empty).Length;
				if(addedChar == '\n') { num++; }
				if(num > 2) {
					// 改行は2つまで
					return '\0';
				}
				return addedChar;
			};
			inpChat.onEndEdit.AddListener(delegate(string _msg){
				if(onEndEditChat != null) onEndEditChat(_msg);
				inpChat.text = string.Empty;
			});

			// プレースホルダーは寄せすぎているとフォーカス時にチラ出しちゃう
			inpReport.textComponent.rectTransform.anchoredPosition = new Vector2(-5000f, -5000f);
			inpChat.textComponent.rectTransform.anchoredPosition = new Vector2(-5000f, -5000f);

			// The event's int value is ignored, so every animation event fires onEntryTrigger.
			evt.onEvent = delegate(int _value) {
				if(onEntryTrigger != null) onEntryTrigger();
			};

            // A symbol of 0, or an id FindDevil does not return, leaves both the icon and the
            // illustration as set in the prefab.
            if(symbol != 0) {
                var devil = Common.Context.FindDevil(symbol);
                if(null != devil) {
                    // Symbol
                    var path = Common.Static.GetImageFilePath(Common.Static.Icon.DevilMedium, devil.img);
                    Common.UI.ImageLoader.Request(rimgSymbol, path, null);
                    // Illust
                    ilstView.Setup(devil);
                }
            }
			
			// Content
			txtName.text = name;
			// Initial content goes through the same public setters used for later updates, so an
			// empty activity list leaves the ticker untouched here too.
			UpdateReport(report);
			SetActivity(activities);
		}
	}
}
