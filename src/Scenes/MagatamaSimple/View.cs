/*
 * Shows a magatama detail popup with name, level, image, rarity, effects and an optional sell or
 * keep choice. Create instantiates the prefab, runs Setup and plays the open sound. Closing by
 * back key, wall or close button goes through OnClose, which unmounts the back key, plays the
 * close sound and triggers "out". The receiver's event then invokes onClosed and destroys the
 * object. When a parent transform is given, the popup is laid out inside it and does not mount the
 * back key.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;
using Peltevex.Game.Magatama;
using Peltevex.Http.Magatama;
using Peltevex.Sound;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.UI;
using Peltevex.Utility.MVC;

namespace Peltevex.Scenes.MagatamaSimple
{
	public class View : Utility.MVC.View , TALVORA.Scene.IBackKey
	{
		#region Fields&Properties
		[SerializeField] Wall wall;
		[SerializeField] Animator anim;
		[SerializeField] RawImage rimg;
		[SerializeField] RawImage rimgSeries;
		[SerializeField] Text txtName;
		[SerializeField] Text txtLv;
		[SerializeField] GameObject goSell;
		[SerializeField] GameObject goKeep;
		[SerializeField] Toggle tglSell;
		[SerializeField] Toggle tglKeep;
		[SerializeField] TALVORA.uGUI.TextWithRawImage txtSell;
		[SerializeField] Transform trsEffectRoot;
		[SerializeField] Transform trsSetEffectRoot;
		[SerializeField] Transform trsRarityRoot;
		[SerializeField] EventReceiver receiver;

		/// <summary>
		/// Receives the magatama and whether it should be sold; the keep toggle reports the inverse
		/// of its own value so both mean the same thing.
		/// </summary>
		public Action<SCMagatama, bool> onSell;

		public Action onClosed;
		[SerializeField]RectTransform rtrs;
		[SerializeField]Button btnClose;
		#endregion

		#region
		/// <summary>
		/// A non-null trs is treated as embedding under that parent; sellRate scales the displayed
		/// sell price.
		/// </summary>
		public static View Create(SCMagatama mgtm, bool isSell = false, bool isDefaultSell = false,float sellRate = 1.0f, Transform trs = null,bool is_wall = true,bool is_close_button = false)
		{
			var view = Sys.UI.Manager.Create<View>(
							"Prefabs/MagatamaSimple/magatama_simple",
							trs,
							"magatama_simple",
							null,
							TALVORA.uGUI.Layer.Overlay);

			view.Setup(mgtm, isSell,isDefaultSell,sellRate,is_wall,is_close_button,trs != null);

			Sys.Sound.SE.Player.Play(SE_SYS_CMN.SYS_DLG_OPEN);

			return view;
		}

		public void Close()
		{
			OnClose();
		}
		#endregion

		#region View
		void Setup(SCMagatama mgtm, bool isSell, bool isDefaultSell, float sellRate, bool is_wall,bool is_close_button, bool is_root)
		{
			// The back key is mounted only for a standalone popup.
			if(!is_root)
			{
				TALVORA.Scene.BackKey.Mount(this);
			}

			// The only place that invokes onClosed and destroys the popup; OnClose just starts the
			// "out" animation.
			receiver.onEvent = (_value) =>
			{
				if(onClosed != null)
				{
					onClosed();
				}
				Destroy(this.gameObject);
			};

			var bd = mgtm.BD;
			var series = bd != null ? Context.FindMagatamaSeries(bd.series) : null;
			// Without master data or a series the view stays blank, because every later step is
			// skipped; it still closes, as the receiver is wired above.
			if (bd == null || series == null)
			{
				return;
			}
			// マガタマの情報をセット
			txtName.text = bd.name;
			txtLv.text = mgtm.lv.ToString();

			// 絵をロード
			Game.Magatama.Utility.LoadImage(rimg, rimgSeries, mgtm);

			RarityView.Create(bd.rarity, trsRarityRoot);

			if(isSell)
			{
				goSell.SetActive(true);
				goKeep.SetActive(true);
				tglSell.isOn = isDefaultSell;
				tglKeep.isOn = !isDefaultSell;
				tglSell.onValueChanged.AddListener((_value) =>
				{
					if(onSell != null)
					{
						onSell(mgtm, _value);
					}
				});
				tglKeep.onValueChanged.AddListener((_value) =>
				{
					if(onSell != null)
					{
						onSell(mgtm, !_value);
					}
				});

				// Truncated toward zero: prc 150 with sellRate 0.33 gives 49.5, shown as 49.
				int value = (int)(mgtm.prc * sellRate);
				TALVORA.uGUI.TextManager.SetTextRaw(txtSell, "+" + TALVORA.Text.Manager.GetText("game_icon_num", new object[]{"item_ic_gold" , value.ToString()}));
			}
			else
			{
				goSell.SetActive(false);
				goKeep.SetActive(false);
			}

			// 効果をセット
			if (mgtm.effs != null)
			{
				for (int cnt = 0; cnt < mgtm.effs.Length; ++cnt)
				{
					if (mgtm.effs[cnt] == null)
					{
						continue;
					}

					// cnt is passed even when earlier entries were skipped, so each item keeps its
					// array position.
					EffectItemView.Create(mgtm.effs[cnt], trsEffectRoot, cnt);
				}
			}

			if (series != null)
			{
				EffectItemView.Create(series.set_eff, trsSetEffectRoot, -1);
			}

			if(wall != null)
			{
				wall.gameObject.SetActive(is_wall);
				if(is_wall)
				{
					wall.onClick = OnClose;	
				}
			}

			// When the close button is enabled, the wall is forced visible with no click handler,
			// so only the button closes the popup, whatever is_wall was.
			if(btnClose != null)
			{
				btnClose.gameObject.SetActive(is_close_button);
				if(is_close_button)
				{
					btnClose.onClick.RemoveAllListeners();
					btnClose.onClick.AddListener(OnClose);	
					if(wall != null)
					{
						wall.gameObject.SetActive(true);	
						wall.onClick = null;	
					}		
				}
				
			}

			// When embedded, the popup is centred on its parent at unit scale.
			if(is_root)
			{
				rtrs.pivot = new Vector2(0.5f, 0.5f);
				rtrs.localScale = new Vector3(1f, 1f, 1f);
				rtrs.localPosition = new Vector3(0f, 0f, 0f);
			}
			
			// Animation
			anim.SetTrigger("entry");
		}

		private void OnClose()
		{
			TALVORA.Scene.BackKey.Unmount(this);
			Sys.Sound.SE.Player.Play(SE_SYS_CMN.SYS_DLG_CLOSE);
			anim.SetTrigger("out");
		}
		#endregion

		#region ViewToController
		public void OnBackKey()
		{
			Close();
		}
		#endregion
	}
}
