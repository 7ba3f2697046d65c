/*
 * Drama message box that reveals text character by character. Create picks a narration, left,
 * right or center prefab, and Setup clears it, records its local position and calls SetText.
 * SetText sets the per-character time, passes the text through stocktext_ for icon substitution,
 * and parses it into a tree of Content, Text, Tag and Icon elements that counts visible
 * characters. Each frame UpdateLines advances position_; when it moved, UpdateText prints the tree
 * cut to that count, keeping tags closed. Icon objects built under stocktext_ are moved into the
 * text area as the printed text reaches them.
 */
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Peltevex.Common;
using Peltevex.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.Drama
{
	public class DramaTextBox : MonoBehaviour
	{
		/// <summary>
		/// POS_NONE and POS_CENTER both use the center prefab; with POS_NONE the name text is never
		/// set.
		/// </summary>
		public const int POS_NONE   = -1;
		public const int POS_RIGHT  = 0;
		public const int POS_LEFT   = 1;
		public const int POS_CENTER = 2;

		/// <summary>アニメーター.</summary>
		[SerializeField]
		private Animator    animRoot_;

		/// <summary>テキスト.</summary>
		public TextWithRawImage textbox_;

		/// <summary>テキスト(名前無し).</summary>
		public TextWithRawImage textbox_only;
		
		/// <summary>文字列ストック.</summary>
		[SerializeField]
		private TextWithRawImage stocktext_;
		
		/// <summary>キャラ名テキスト.</summary>
		[SerializeField]
		private TextWithRawImage textName_;

		/// <summary>ネクストアイコン.</summary>
		[SerializeField]
		private GameObject nextArrow_;
		
		/// <summary>アイコン格納位置(名前有り)</summary>
		[SerializeField]
		private Transform text_trs_;
		
		/// <summary>アイコン格納位置(名前無し)</summary>
		[SerializeField]
		private Transform text_trs_only_;

		/// <summary>テキストボックスベース用のイメージコンポ</summary>
		[SerializeField]
		private Image img_base;

		/// <summary>色設定(入力部分用)</summary>
		[SerializeField]
		private TextColors color_active;

		/// <summary>色設定(非入力部分用)</summary>
		[SerializeField]
		private TextColors color_inactive;

		/// <summary>
		/// MovePrefab sets this group's alpha from the base colour's alpha.
		/// </summary>
		[SerializeField]
		private CanvasGroup cvs_alpha;

		[Serializable]
		public class TextColors
		{
			public Color color_name; //! 名称テキスト部分
			public Color color_text; //! 内容
			public Color color_base; //! 枠
		}
		
		/// <summary>テキスト表示の速度</summary>
		enum TextSpeed
		{
			Low = 0,
			Mid = 1,
			High = 2,
		}
		
		/// <summary>テキスト表示の速度</summary>
		private float displayCharTimeInSec_ = DramaStatic.DefaultDisplayCharTimeInSec;
		
		/// <summary>テキスト.</summary>
		private string  text_;

		/// <summary>テキスト長さ</summary>
		private int     contentLength_;

		/// <summary>情報ツリー</summary>
		private Element contentTree_;

		/// <summary>位置</summary>
		private int     position_;

		/// <summary>秒数カウント</summary>
		private float   charTime_;

		/// <summary>アニメ中</summary>
		private bool    inAnim_;

		/// <summary>ネクストアイコンの表示フラグ.</summary>
		private bool    hasNextArrow = true;

		/// <summary>
		/// Captured in Setup so MovePrefab can put the box back at the same local offset under a
		/// new parent.
		/// </summary>
		private Vector3 local_pos;

		/// <summary>生成しているアイコンを格納</summary>
		private GameObject[] icons;
		
		/// <summary>表示済みのアイコン数</summary>
		private int view_idx = 0;
		
		/// <summary>
		/// True when a name was passed. It routes printed text and colours to textbox_ instead of
		/// textbox_only.
		/// </summary>
		private bool is_name = true;

		public float DisplayCharTimeInSec
		{
			set { displayCharTimeInSec_ = value; }
		}

		public bool Active
		{
			// Reads and toggles the parent object, not this one.
			get { return this.transform.parent.gameObject.activeSelf; }
			set { this.transform.parent.gameObject.SetActive(value); }
		}

		public bool IsInAnim
		{
			get { return this.inAnim_; }
		}

		/// <summary>
		/// With is_narration, the narration prefab is used whatever pos is. pos is still passed to
		/// Setup and decides whether the name is written.
		/// </summary>
		public static DramaTextBox Create(string text, bool is_auto, Transform root, int pos = POS_NONE, string name = "", bool is_narration = false, float text_speed = 1,string group = "drama")
		{
			DramaTextBox boxTmp = null;
			if (is_narration)
			{
				boxTmp = Manager.Create<DramaTextBox>("Prefabs/Drama/drama_narration", root, group);
			}
			else
			{
				switch (pos)
				{
					case POS_LEFT:
						boxTmp = Manager.Create<DramaTextBox>("Prefabs/Drama/drama_message_left", root, group);
						break;
					
					case POS_RIGHT:
						boxTmp = Manager.Create<DramaTextBox>("Prefabs/Drama/drama_message_right", root, group);
						break;

					case POS_NONE:
					case POS_CENTER:
					default:
						boxTmp = Manager.Create<DramaTextBox>("Prefabs/Drama/drama_message_center", root, group);
						break;
				}
			}
			boxTmp.Setup(text, is_auto, pos, name, text_speed);
			return boxTmp;
		}

		public static DramaTextBox CreateWithoutNextArrow(string text, bool is_auto, Transform root, int pos = POS_NONE, string name = "",string group = "drama")
		{
			DramaTextBox box = Create(text, is_auto, root, pos, name, false,1,group);

			// With hasNextArrow false, ShowNextArrow can never turn the arrow on, even when the
			// reveal finishes.
			box.hasNextArrow = false;
			box.ShowNextArrow(false);

			return box;
		}

		/// <summary>
		/// Unlike Setup, this does not call Clear, so colours and the name text carry over. The
		/// immediate UpdateText prints the first visible character.
		/// </summary>
		public void ChangeText(string text, bool is_auto, int pos = POS_NONE,string name = "",float text_speed = 1)
		{
			this.position_ = 0;
			this.charTime_ = 0.0f;
			SetText(text, is_auto, pos, name,text_speed);
			UpdateText();
		}

		public void MovePrefab(Transform root, bool is_active)
		{
			this.transform.SetParent(root);
			this.transform.localPosition = local_pos;
			this.transform.localScale = new Vector3(1,1,1);
			
			if (is_active)
			{
				// The active state uses the active colours as they are. The inactive state takes
				// RGB from color_inactive but the alpha of color_active's base, while the canvas
				// group gets the inactive base alpha. For example, an inactive base alpha of 0.5
				// halves the whole box's opacity without changing each graphic's own alpha.
				cvs_alpha.alpha = color_active.color_base.a;
				img_base.color = color_active.color_base;
				textName_.color = color_active.color_name;
				if (is_name)
				{
					textbox_.color = color_active.color_text;
				}
				else
				{
					textbox_only.color = color_active.color_text;
				}
			}
			else
			{
				cvs_alpha.alpha = color_inactive.color_base.a;
				img_base.color = new Color(color_inactive.color_base.r,color_inactive.color_base.g,color_inactive.color_base.b,color_active.color_base.a);
				textName_.color = new Color(color_inactive.color_name.r,color_inactive.color_name.g,color_inactive.color_name.b,color_active.color_base.a);
				if (is_name)
				{
					textbox_.color = new Color(color_inactive.color_text.r,color_inactive.color_text.g,color_inactive.color_text.b,color_active.color_base.a);
				}
				else
				{
					textbox_only.color = new Color(color_inactive.color_text.r,color_inactive.color_text.g,color_inactive.color_text.b,color_active.color_base.a);
				}
			}
		}

		/// <summary>
		/// Resets colours to the active set and empties the text and the tree. With contentTree_
		/// null, UpdateText does nothing until SetText runs again.
		/// </summary>
		public void Clear()
		{
			this.position_ = 0;
			if (img_base != null)
			{
				img_base.color = color_active.color_base;
			}
			
			if (!is_name)
			{
				textbox_only.color = color_active.color_text;
			}

			textbox_.color = color_active.color_text;
			
			this.text_ = string.Empty;
			if (this.textName_ != null)
			{
				this.textName_.text = string.Empty;
				this.textName_.color = color_active.color_name;
			}
			
			// 行情報
			this.contentLength_ = 0;
			this.contentTree_ = null;
			
			this.textbox_.text = string.Empty;

			if (textbox_only != null)
			{
				textbox_only.text = string.Empty;
			}
			
			// 文字カウント
			this.charTime_ = 0.0f;
			
			// ネクストアイコン
			ShowNextArrow(false);
			
			//以前生成したアイコンオブジェクトがあれば -> そのアイコンを削除・Localposを初期化
			if (stocktext_ != null && icons != null)
			{
				// Destroys previously substituted icon objects and resets the icon counters.
				for (int i = 0; i < icons.Length; i++)
				{
					Destroy(icons[i]);
				}

				view_idx = 0;
				icons = null;
			}
		}

		/// <summary>
		/// True while visible characters remain. False once position_ reaches contentLength_, and
		/// also for an empty text.
		/// </summary>
		public bool IsInUpdate()
		{
			if (this.contentLength_ <= this.position_)
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Jumps position_ to the end so the whole text prints at once.
		/// </summary>
		public void ShowAll()
		{
			position_ = contentLength_;
			
			ShowNextArrow(true);
			UpdateText();
		}

		public void ShowNextArrow(bool show)
		{
			if (nextArrow_)
			{
				// The bool & evaluates both sides; the arrow shows only when it is requested and
				// hasNextArrow is set.
				var activity = show & hasNextArrow;
				nextArrow_.SetActive(activity);
			}
		}

		/// <summary>
		/// Passing false only hides the next arrow; it plays no exit animation.
		/// </summary>
		public void Show(bool enable)
		{
			if (enable)
			{
				animRoot_.SetTrigger("entry");
			}
			else
			{
				//アイコン非表示
				ShowNextArrow(false);
			}
		}

		public void ShowAnim(bool enable)
		{
			// Stopping running coroutines first keeps a single timer. A second call then restarts
			// the 0.2 s window of inAnim_ instead of an earlier timer clearing it early.
			this.StopAllCoroutines();
			if (enable)
			{
				this.inAnim_ = true;
				this.StartCoroutine(this.ShowAnim());
			}
			else
			{
				Show(false);
				this.inAnim_ = false;
			}
		}

		private void Setup(string text, bool is_auto, int pos = POS_NONE, string name = "", float text_speed = 1)
		{
			// Clear runs before local_pos is read and before SetText, so icons and text from a
			// previous message are removed first.
			Clear();
			//local_posの初期化
			local_pos = this.gameObject.transform.localPosition;
			SetText(text, is_auto, pos, name,text_speed);
		}
		
		private void SetText(string text, bool is_auto, int pos, string name,float text_speed)
		{
			//回避フラグ
			ShowNextArrow(false);
			
			// 文字送り速度
				if (is_auto && text_speed == 1)
				{
					// Auto mode uses its own time only at speed 1. Any other speed divides the
					// default time; for example, text_speed 2 halves it.
					displayCharTimeInSec_ = DramaStatic.AutoDisplayCharTimeInSec;
				}
				else
				{
					displayCharTimeInSec_ = DramaStatic.DefaultDisplayCharTimeInSec/text_speed;
				}
			
			//設定を入れる方に修正
			float last_tract = 1.0f;
			// The saved TextSpeed preference (default 1, Mid) then scales the time: High
			// multiplies it by 0.1, Low by 10, anything else by 1. Example: default time t with
			// text_speed 2 and Low gives t / 2 × 10 = 5t per character.
			switch ((TextSpeed) Common.Static.getPrefInt(Common.Static.PrefKey.TextSpeed, 1))
			{
				default:
					break;
				
				case TextSpeed.High:
					last_tract = 1/10f;
					break;
				
				case TextSpeed.Low:
					last_tract = 1 * 10;
					break;
			}

			displayCharTimeInSec_ = displayCharTimeInSec_ * last_tract;
			
			// A null text becomes empty before substitution.
			this.text_ = text != null ? text : string.Empty;
			
			//文字の置き換え機能
			this.text_ = TextChanger(this.text_);

			// コンテンツ作成
			this.contentTree_ = Content.parse(0, this.text_);
			// parse returns null in three cases: an empty string, a string starting with "</", or
			// a leading '[' followed by fewer than two characters. An empty Text(0, 0) then stands
			// in with contentLength_ 0, so nothing is revealed.
			if (this.contentTree_ != null)
			{
				this.contentLength_ = this.contentTree_.contentLength();
			}
			else
			{
				this.contentLength_ = 0;
				this.contentTree_   = new Text(0, 0);
			}

			if (String.IsNullOrEmpty(name))
			{
				is_name = false;
			}
			else
			{
				is_name = true;
			}
			
			// 名前
			if (pos != POS_NONE)
			{
				// is_name is set from name above even when pos is POS_NONE and the name is not
				// written.
				TALVORA.uGUI.TextManager.SetTextRaw(this.textName_, name);
			}
		}
		
		/// <summary>更新.</summary>
		private bool UpdateLines()
		{
			// Returns true when at least one character was revealed, which is what makes Update
			// reprint.
			var isUpdate = false;
			
			// 入力表示.
			if (this.position_ < this.contentLength_)
			{
				// Each call advances a fixed 0.0333 s of text time, whatever the real frame time,
				// in steps no longer than one character's time. With 0.05 s per character, one
				// 0.0333 step runs per frame: the first frame reveals nothing, and the second
				// reaches 0.0666, reveals one character and carries 0.0166. With 0.01 s, four 0.01
				// steps run and the first frame reveals three characters.
				float inputUpdateTimeInSec = UnityEngine.Mathf.Min(0.0333f, this.displayCharTimeInSec_);
				
				// 入力.
				for(float updateTime = 0.0f; updateTime < 0.0333f;)
				{
					// 一度に複数入力するのを防ぐため.
					updateTime  += inputUpdateTimeInSec;
					this.charTime_ += inputUpdateTimeInSec;
					
					// 文字数満たしてたら.
					if (this.displayCharTimeInSec_ < this.charTime_)
					{
						// Subtracting instead of zeroing carries the leftover time into the next
						// character. The strict comparison means a time exactly equal to one
						// character does not reveal yet.
						this.charTime_ -= this.displayCharTimeInSec_;
						this.position_ ++;
						
						isUpdate = true;
						
						if (this.contentLength_ <= this.position_)
						{
							ShowNextArrow(true);
							break;
						}
					}
				}
			}
			
			return isUpdate;
		}
		
		/// <summary>テキスト更新.</summary>
		private void UpdateText()
		{
			if (contentTree_ == null)
			{
				return;
			}
			
			// Both boxes take stocktext_'s font size, keeping them matched to the stock text whose
			// icon objects are moved into them.
			if (textbox_ != null && textbox_.fontSize != stocktext_.fontSize)
			{
				textbox_.fontSize = stocktext_.fontSize;
			}

			if (textbox_only != null && textbox_only.fontSize != stocktext_.fontSize)
			{
				textbox_only.fontSize = stocktext_.fontSize;
			}
			
			var sb = SharedStringBuilder.get();

			// Prints one visible character beyond position_, capped at the total. With 10 visible
			// characters, position_ 0 prints 1 and position_ 10 prints all 10.
			this.contentTree_.print(Mathf.Min(this.contentLength_, this.position_ + 1), sb, text_,IconCopy);
			
			if (is_name)
			{
				this.textbox_.text = sb.ToString();	
			}
			else
			{
				this.textbox_only.text = sb.ToString();
			}
		}

		/// <summary>文字列を入れ替える処理</summary>
		private string TextChanger(string txt)
		{
			// When stocktext_ exists, the text is laid out there with SetTextRaw and the text it
			// ends up holding is returned. Any child objects that creates are collected into icons
			// in child order. Without stocktext_ the text is returned unchanged.
			if (stocktext_ != null)
			{
				//内容のクリア
				if (!string.IsNullOrEmpty(stocktext_.text))
				{
					//UI生成したものを消去
					foreach(Transform child in stocktext_.transform)
					{
						Destroy(child.gameObject);
					}
		 
					// Destroy only takes effect later in the frame, so detaching keeps the old
					// children out of the childCount read below.
					stocktext_.transform.DetachChildren();
				}
				
				stocktext_.text = string.Empty;
				TALVORA.uGUI.TextManager.SetTextRaw(stocktext_, txt);
				
				if (icons != null)
				{
					for (int j = 0; j < icons.Length; j++)
					{
						Destroy(icons[j]);
					}

					view_idx = 0;
					icons = null;
				}

				//textと置き換えたGameobjectを保管
				if (this.stocktext_.transform.childCount > 0)
				{
					int i = 0;
					// GetComponentInChildren checks the object itself first, so this is
					// stocktext_'s own transform and the loop walks its direct children.
					Transform childTransform = stocktext_.GetComponentInChildren<Transform>();
					icons = new GameObject[this.stocktext_.transform.childCount];
					foreach(Transform child in childTransform)
					{
						icons[i] = child.gameObject;
						i++;
					}
				}

				return stocktext_.text;
			}
			else
			{
				return txt;
			}
		}

		/// <summary>アイコンを格納する位置を転記</summary>
		private void IconCopy(int limit_idx)
		{
			// Called from Icon.print with the number of "[+]" markers printed so far; Update then
			// moves that many icons.
			view_idx = limit_idx;
		}

		/// <summary>アニメ.</summary>
		private IEnumerator ShowAnim()
		{
			animRoot_.SetTrigger("entry");

			float time = 0.0f;
			while (time < 0.2f)
			{
				// Unscaled time keeps the 0.2 s window running while Time.timeScale is 0.
				time += UnityEngine.Time.unscaledDeltaTime;
				yield return null;
			}

			this.inAnim_ = false;
		}

		private void Update()
		{
			// 入力中は最新の情報に更新.
			if (this.UpdateLines())
			{
				this.UpdateText();
			}

			//アイコンをWindow内に収めるためにアイコンをコピーしたものに対して処理
			if (view_idx > 0 && icons != null)
			{
				//見た目だけ
				for (int i = 0; i < view_idx; i++)
				{
					var target = icons[i].transform;
					// Only icons still under stocktext_ with an enabled RawImage are moved. Once
					// reparented they fail this test, so each icon moves once.
					if (icons[i] != null && target.parent == stocktext_.transform)
					{
						if (icons[i].gameObject.GetComponent<RawImage>().enabled)
						{
							var localpos = target.localPosition;
							if (is_name)
							{
								target.SetParent(text_trs_);
							}
							else
							{
								target.SetParent(text_trs_only_, false);
							}
							// The local position from stocktext_ is restored after reparenting, so
							// the icon keeps the same offset in the text area it had in the stock
							// text.
							target.localPosition = localpos;
						}
					}
                }
			}
		}

		///////////////////////////////////////////////////////////////////////////////

		/// <summary>情報のツリー構造</summary>
		private interface Element
		{
			/// <summary>
			/// Number of source characters this element spans, markup included.
			/// </summary>
			int length();

			/// <summary>
			/// Number of visible characters: tags add none, and each icon adds 3.
			/// </summary>
			int contentLength();

			/// <summary>
			/// Appends at most contentLength visible characters from str and returns how many
			/// visible characters it appended.
			/// </summary>
			int print(int contentLength, StringBuilder stringBuilder, string str, Action<int> icon_copy);
		}

		///////////////////////////////////////////////////////////////////////////////

		private class Content : Element
		{
			/// <summary>
			/// A Content is a list cell: pre_ holds one Text, Tag or Icon, and post_ holds the
			/// Content for the rest of the string.
			/// </summary>
			private Element pre_;

			private Element post_;

			public Content(Element pre, Element post)
			{
				this.pre_  = pre;
				this.post_ = post;
			}

			public int length()
			{
				var pre  = pre_  != null ? pre_.length()  : 0;
				var post = post_ != null ? post_.length() : 0;
				return pre + post;
			}

			public int contentLength()
			{
				var pre  = pre_  != null ? pre_.contentLength()  : 0;
				var post = post_ != null ? post_.contentLength() : 0;
				return pre + post;
			}

			public int print(int contentLength, StringBuilder stringBuilder, string str, Action<int> icon_copy)
			{
				var printed_pre  = 0;
				// The budget left after pre_ goes to post_; a null part or a used-up budget prints
				// nothing.
				if (pre_ != null && 0 < contentLength)
				{
					printed_pre = pre_.print(contentLength, stringBuilder, str, icon_copy);
					contentLength -= printed_pre;
				}

				var printed_post = 0;
				if (post_ != null && 0 < contentLength)
				{
					printed_post = post_.print(contentLength, stringBuilder, str, icon_copy);
					contentLength -= printed_post;
				}

				return printed_pre + printed_post;
			}

			/// <summary>パース.</summary>
			public static Content parse(int pos, string str)
			{
				// Example: "ab<b>cd</b>e" parses to Text "ab", a Tag spanning "<b>cd</b>" (3 + 2 +
				// 4 = 9 source characters) and Text "e", for 5 visible characters.
				if (str.Length <= pos)
				{
					return null;
				}

				// A '<' not followed by '/' opens a tag. A closing "</" returns null to end the
				// run, so the enclosing Tag.parse finds its end tag at this position.
				if (str[pos] == '<')
				{
					var next_nl = pos + 1;
					
					//タグが閉じられているかつ
					if (str.Length <= next_nl || str[next_nl] != '/')
					{
						//タグを読み取り
						var tag = Tag.parse(pos, str);
						
						//タグの長さをPOSに加算(タグは文字列では無いため)
						pos += tag.length();
						
						//タグに挟まれた内部の文字列or再帰的な処理が行われる
						var content = Content.parse(pos, str);
						
						//タグと挟まれた内部をContentにして返却
						return new Content(tag, content);
					}
					return null;
				}
				else if (str[pos] == '[')
				{
					//アイコンだと検知した時
					var next_nl = pos + 1;
					//文字の大きさを超えていない
					if (str.Length > next_nl)
					{
						//AdvIcon.parseに移る
						var icon = Icon.parse(pos, str);
						//なかった場合の回避
						if (icon != null)
						{
							//Icon文字数分加算
							pos += icon.length();
							//次の文字(もしくは再帰的な処理)を取るのでContentを再生成
							var next = Content.parse(pos, str);
							return new Content(icon, next);
						}
					}
					// When fewer than three characters remain from the '[', nothing more is parsed
					// from here on.
					return null;
				}
				
				//テキストを呼ぶ
				var text = Text.parse(pos, str);
				// Here str[pos] is neither '<' nor '[', so Text.parse returns at least one
				// character.
				pos += text != null ? text.length() : 0;
				var content_next = parse(pos, str);
				return new Content(text, content_next);
			}
		}

		///////////////////////////////////////////////////////////////////////////////

		private class Text : Element
		{
			/// <summary>テキストの始点</summary>
			private int start_;

			/// <summary>テキストの長さ</summary>
			private int length_;

			public Text(int start, int length)
			{
				start_ = start;
				length_ = length;
			}

			public int length()
			{
				return length_;
			}

			public int contentLength()
			{
				return length_;
			}

			public int print(int contentLength, StringBuilder stringBuilder, string str, Action<int> icon_copy)
			{
				// A partial budget copies only the first characters of the run.
				var print_count = contentLength < this.length_ ? contentLength : this.length_;
				stringBuilder.Append(str, this.start_, print_count);
				return print_count;
			}

			/// <summary>現在地点からタグが来るまでをテキストと装備.</summary>
			public static Text parse(int pos, String str)
			{
				// Scans for a '<' or '[' that has a matching '>' or ']' anywhere later. For
				// example, "a<b" has no '>', so the whole string is one Text of length 3.
				var nl = pos;
				for (; nl < str.Length; ++nl)
				{
					//タグが来るまでテキストとして格納
					if ((str[nl] == '<' || str[nl] == '[') && CheckText(str[nl],str.Remove(0,nl)))
					{
						break;
					}
				}

				var start  = pos;
				var length = nl - pos;
				// Zero length, when pos is already at a stopping bracket, yields null.
				return 0 < length ? new Text(start, length) : null;
			}
			
			
			//テキストの内容が<>のくくり出ない場合のチェック
			private static bool CheckText(char check,string str)
			{
				var clause = ">";
				if (check == '[')
				{
					clause = "]";
				}
				
				// Counts occurrences of the closer by removing them and comparing lengths.
				int n = str.Length - str.Replace(clause, string.Empty).Length;
				
				if (n > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		
		private class Icon : Element
		{
			/// <summary>アイコンの始点</summary>
			private int start_;

			/// <summary>アイコンの長さ</summary>
			private int length_;

			private const int icon_length_ = 3; 

			private Icon(int start, int length)
			{
				start_ = start;
				length_ = length;
			}

			public int length()
			{
				return icon_length_;
			}

			public int contentLength()
			{
				return icon_length_;
			}

			public int print(int contentLength, StringBuilder stringBuilder, string str, Action<int> icon_copy)
			{
				// With a budget under 3, only part of the marker is copied, and the callback does
				// not count it until all three characters are printed.
				var print_count = contentLength < this.length_ ? contentLength : this.length_;
				stringBuilder.Append(str, this.start_, print_count);
				
				if (icon_copy != null)
				{
					icon_copy(CreateIconNum(stringBuilder.ToString()));
				}
				
				return print_count;
			}

			//アイコンの箇所を検知し、変換用のパスが見つからないとエラー出力してしまうので確認は最小限に
			//今回は文字列“[+]”にする
			public static Icon parse(int pos, string str)
			{
				// An icon always spans three characters from pos, and parse returns null when fewer
				// than three characters remain from pos.
				return pos + icon_length_ <= str.Length ? new Icon(pos, icon_length_) : null;
			}
			
			//アイコン番号を生成して返す
			private int CreateIconNum(string text)
			{
				// Counts every "[+]" in the whole output so far; for example, "a[+]b[+]" gives (8
				// − 2) / 3 = 2.
				int n = (text.Length - text.Replace("[+]", string.Empty).Length )/ 3; 

				return n;
			}
		}
		
		private class Tag : Element
		{
			/// <summary>タグ位置</summary>
			private int beginTag_;
			/// <summary>
			/// Source offsets and lengths of the opening and closing markup; content_ is the parsed
			/// text between them.
			/// </summary>
			private int beginTagLength_;
			private int endTag_;
			private int endTagLength_;

			/// <summary>タグ内部の内容</summary>
			private Content content_;

			private Tag(int beginTag, int beginTagLength, int endTag, int endTagLength, Content content)
			{
				this.beginTag_ = beginTag;
				this.beginTagLength_ = beginTagLength;
				this.endTag_ = endTag;
				this.endTagLength_ = endTagLength;
				this.content_ = content;
			}

			public int length()
			{
				var content_length = this.content_ != null ? this.content_.length() : 0;
				return this.beginTagLength_ + content_length + this.endTagLength_;
			}

			public int contentLength()
			{
				return this.content_ != null ? this.content_.contentLength() : 0;
			}
			
			//タグ・タグ内部のテキストを表示
			public int print(int contentLength, StringBuilder stringBuilder, string str, Action<int> icon_copy)
			{
				// The opening and closing markup are written around any partial content. A budget
				// of 3 on "ab<b>cd</b>e" prints "ab<b>c</b>", so cut output stays balanced.
				if (this.content_ != null && 0 <= contentLength)
				{
					stringBuilder.Append(str, this.beginTag_, this.beginTagLength_);
					var printed = this.content_.print(contentLength, stringBuilder, str, icon_copy);
					stringBuilder.Append(str, this.endTag_, this.endTagLength_);
					return printed;
				}
				return 0;
			}

			/// <summary>パース.</summary>
			public static Tag parse(int pos, String str)
			{
				//タグを探して読み込み
				var nl = pos + 1;
				// The opening tag runs to the first '>' inclusive, or to the end of the string if
				// there is none.
				for (; nl < str.Length; ++nl)
				{
					if (str[nl] == '>')
					{
						++nl;
						break;
					}
				}

				var beginTag = pos;
				var beginTagLength = nl - pos;

				pos += beginTagLength;

				//タグの内容
				var content = Content.parse(pos, str);

				if (content != null)
				{
					pos += content.length();
				}

				var endTag = pos;
				var endTagLength = 0;
				// An end tag is recorded only when the content stops at a '<'. Otherwise
				// endTagLength stays 0 and nothing is appended after the content.
				if (pos < str.Length && str[pos] == '<')
				{
					//閉じタグが有ればタグ
					nl = pos + 1;
					for (; nl < str.Length; ++nl)
					{
						if (str[nl] == '>')
						{
							//終点を保管してTagを作る
							++nl;
							break;
						}
					}
					endTagLength = nl - pos;
				}

				return new Tag(beginTag, beginTagLength, endTag, endTagLength, content);
			}
		}
	}
}
