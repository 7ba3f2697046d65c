/*
 * Shows a dialog with four graphics-quality toggles and a power-saving toggle. Create builds it
 * from a prefab and runs Setup, which sets up the base dialog with one Close button, attaches the
 * toggle listeners and then sets the toggles from the current context values. The listeners store
 * the choice in quality and power and forward it to onChangeQuality and onPowerSaving, and
 * SettingData packs both fields into an SCSetting.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;
using Peltevex.Http.Setting;
using Peltevex.Common;
using static Peltevex.Common.SE;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;


namespace Peltevex
{
	namespace Game
	{
		namespace Setting.Graphic
		{
			public class View : Peltevex.Common.UI.Dialog.View
			{
				/// <summary>
				/// Runs from the dialog's button callback; the button index is ignored.
				/// </summary>
				public Action onClosed;
				public Action<Utility.ShaderSet.GraphicsQualityLevel> onChangeQuality;
				public Action<bool> onPowerSaving;
				[SerializeField] private Toggle tglQualityHigh;
				[SerializeField] private Toggle tglQualityNormal;
				[SerializeField] private Toggle tglQualityLow;
				[SerializeField] private Toggle tglQualityLowest;
				[SerializeField] private Toggle tglPowerSaving;

				protected bool power = false;
				/// <summary>
				/// Remains Unknown until Setup reads the context value.
				/// </summary>
				protected Utility.ShaderSet.GraphicsQualityLevel quality = Utility.ShaderSet.GraphicsQualityLevel.Unknown;

				/// <summary>
				/// Rebuilt from saved prefs on each read, overriding only quality and power saving
				/// with the dialog's current values.
				/// </summary>
				public virtual SCSetting SettingData
				{
					get {
						SCSetting result = SCSetting.CreateFromPrefs();
						// Stored as the enum's integer value.
						result.quality = (int)quality;
						result.power_saving = (power) ? 1 : 0;
						return result;
					}
				}

				public static View Create() 
				{
					View view = Sys.UI.Manager.Create<View>("Prefabs/GraphicSetting/setting_ui", null, "setting", null, TALVORA.uGUI.Layer.Overlay, true);
					// Setup runs before Create returns, so handlers the caller assigns afterwards
					// do not see the initial toggle changes.
					view.Setup();
					return view;
				}

				protected  virtual void Setup() {
					// No title or message is passed; the int argument of the close callback is not
					// used.
					base.Setup(null, null,
					                 (int i) => {
										if (onClosed != null) {
											onClosed();
										}
					                },
					                Common.UI.Dialog.Size.None,
					                new []{Common.UI.Dialog.Button.Close}
					);

					// Toggles only act when switched on, so the toggle being turned off in the
					// group does not overwrite the choice.
					tglQualityHigh.onValueChanged.AddListener((v) =>
						{
							// A toggle being switched off is ignored here, so only the newly
							// chosen level is stored.
							if (v == true) {
								this.quality = Utility.ShaderSet.GraphicsQualityLevel.High;
								if (onChangeQuality != null) {
									onChangeQuality(Utility.ShaderSet.GraphicsQualityLevel.High);
								}
							}
						}
					);
					tglQualityNormal.onValueChanged.AddListener((v) =>
					                                          {
						if (v == true) {
							this.quality = Utility.ShaderSet.GraphicsQualityLevel.Normal;
							if (onChangeQuality != null) {
								onChangeQuality(Utility.ShaderSet.GraphicsQualityLevel.Normal);
							}
						}
					                                          });
					tglQualityLow.onValueChanged.AddListener((v) =>
					                                       {
						if (v == true) {
							this.quality = Utility.ShaderSet.GraphicsQualityLevel.Low;
							if (onChangeQuality != null) {
								onChangeQuality(Utility.ShaderSet.GraphicsQualityLevel.Low);
							}
						}
					                                       });
					tglQualityLowest.onValueChanged.AddListener((v) =>
					                                       {
						if (v == true) {
							this.quality = Utility.ShaderSet.GraphicsQualityLevel.Lowest;
							if (onChangeQuality != null) {
								onChangeQuality(Utility.ShaderSet.GraphicsQualityLevel.Lowest);
							}
						}
					                                       });
					// Unlike the quality toggles, this one reports both on and off.
					tglPowerSaving.onValueChanged.AddListener((v) =>
					                                       {
						this.power = v;
						if (onPowerSaving !=  null) {
							onPowerSaving(v);
						}
					                                       });

					// Listeners are attached before the initial state is set, so setting isOn here
					// also fires onChangeQuality if a handler is already assigned.
					quality = Common.Context.Instance.GraphicsQuality;
					// The field is set directly because assigning isOn raises no change event when
					// the toggle already has that value. Any level other than High, Normal or Low,
					// Unknown included, selects the Lowest toggle.
					if (quality == Utility.ShaderSet.GraphicsQualityLevel.High) {
						tglQualityHigh.isOn = true;
					} else if (quality == Utility.ShaderSet.GraphicsQualityLevel.Normal) {
						tglQualityNormal.isOn = true;
					} else if (quality == Utility.ShaderSet.GraphicsQualityLevel.Low) {
						tglQualityLow.isOn = true;
					} else  {
						tglQualityLowest.isOn = true;
					}

					// Assigned before isOn for the same reason: the listener runs only if the
					// toggle's value actually changes.
					power = Static.IsPowerSaving;
					tglPowerSaving.isOn = power;
				}

			}
		}
	}
}
