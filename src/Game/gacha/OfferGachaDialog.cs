/*
 * Shows an offer dialog with a title, image, optional countdown and a character who delivers the
 * message. Setup wires two exits. The gacha button changes to the Gacha scene and destroys the
 * dialog, calling onClose first if it is set. The back button acts and destroys the dialog only
 * when onBack is set. Outside the Shop, Gacha and GrowupOffer scenes the voice cue sheet is added
 * during setup and removed on an exit whose callback is set. CreateChara loads the character
 * through a LoadProxy on the root, and each exit clears that proxy's onLoaded so a load that
 * finishes later builds no character.
 */
using TALVORA.Ab;
using TALVORA.Http;
using TALVORA.Scene;
using TALVORA.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Game.Chara;
using Peltevex.Game.Drama;
using Peltevex.Http.Offer;
using Peltevex.Sys.UI;
using Peltevex.Sys.Sound.Voice;
using Peltevex.Sys.Scene;
using Peltevex.Game;
using View = Peltevex.Game.Chara.View;

namespace Peltevex.Game.gacha
{
    public class OfferGachaDialog
        : MonoBehaviour
    {

        public System.Action onBack = null;
        public System.Action onClose = null;

        [SerializeField]
        Animator anim;

        [SerializeField]
        Button btn_gacha;

        [SerializeField]
        Text name;

        [SerializeField]
        RestTimeView rest_time_view;

        [SerializeField]
        RawImage rimg;

        public Transform trs_back;

        [SerializeField]
        Transform trs_msg;

        Transform trs_spn;

        LoadProxy proxy;

        View chara_view;

        string vo_path = string.Empty;

        string vo_msg = string.Empty;

        bool is_add_cue = true;

        public static OfferGachaDialog Create(string title, long end_ts, string img, SCChara chara, string msg, string vo_path, string scene)
        {
            var dialog = Peltevex.Sys.UI.Manager.Create<OfferGachaDialog>("Prefabs/Offer/offer_dialog_buy", null, "shop_buy", string.Empty, Layer.Overlay, true);
            dialog.Setup(title, end_ts, img, chara, msg, vo_path, scene);
            return dialog;
        }

        void Setup(string title, long end_ts, string img, SCChara chara, string msg, string vo_path, string scene)
        {
            // Example: scene Shop gives false, so the cue sheet is neither added here nor removed
            // on exit; any other name, null included, gives true.
            is_add_cue = string.Equals(scene, "Shop") || string.Equals(scene, "Gacha") || string.Equals(scene, "GrowupOffer") ? false : true;
            if (is_add_cue)
            {
                Sys.Sound.Voice.Player.AddCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
            }
            name.text = title;
            string path = Common.Static.GetImageFilePath(Common.Static.Icon.PackGacha, img);
            Common.UI.ImageLoader.Request(rimg, path);
            btn_gacha.onClick.AddListener(()=>
            {
                if (onClose != null)
                {
                    if (proxy != null)
                    {
                        proxy.onLoaded = null;
                    }
                    onClose();
                    if (is_add_cue)
                    {
                        Sys.Sound.Voice.Player.RemoveCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
                    }
                }
                // Changing to Gacha from the Gacha scene itself uses NoReturn; from any other
                // scene the change is Backable.
                Peltevex.Sys.Scene.Attribute attr = TALVORA.Scene.Manager.CurrentScene.sceneId.name == "Gacha" ? Peltevex.Sys.Scene.Attribute.NoReturn : Peltevex.Sys.Scene.Attribute.Backable;
                Peltevex.Sys.Scene.Manager.Change("Gacha", attr);
                Destroy(gameObject);
            });
            var btn_back = ButtonBack.Create(trs_back);
            // While onBack is unset the back button does nothing and the dialog stays open.
            btn_back.onClick = () =>
            {
                if (onBack != null)
                {
                    if (proxy != null)
                    {
                        proxy.onLoaded = null;
                    }
                    onBack();
                    if (is_add_cue)
                    {
                        Sys.Sound.Voice.Player.RemoveCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
                    }
                    Destroy(gameObject);
                }
            };
            // Kept in fields because the load callback in CreateChara reads them once the model
            // has loaded.
            this.vo_path = vo_path;
            vo_msg = msg;
            if (chara != null)
            {
                // The spawn point is found by name under the animator; for example, img abc looks
                // for spn_abc_root, and a missing child makes CreateChara return without loading.
                string n = "spn_" + chara.img + "_root";
                trs_spn = anim.transform.Find(n);
                CreateChara(trs_spn, chara.img);
                if (!string.IsNullOrEmpty(msg))
                {
                    // The text box appears only for a given character; the arisa fallback gets
                    // none but still lip-syncs to the message or plays the voice.
                    DramaTextBox txtBox = DramaTextBox.CreateWithoutNextArrow(msg, false, trs_msg, 2, chara.name, "drama");
                    txtBox.Show(true);
                }
            }
            else
            {
                 string n = "spn_arisa_root";
                trs_spn = anim.transform.Find(n);
                CreateChara(trs_spn, "arisa");
            }
            if (end_ts > 0)
            {
                // A positive end timestamp shows the countdown as hours, minutes and seconds; zero
                // or less hides the view.
                rest_time_view.Setup(end_ts, null, false, -1L, Common.Static.TimeFormat.HHMMSS);
            }
            else
            {
                rest_time_view.gameObject.SetActive(false);
            }
            anim.SetTrigger("entry");
        }

        void CreateChara(Transform trs, string name)
        {
            if (trs == null)
            {
                return;
            }
            // Reuses a LoadProxy already on the root object or adds one, and replaces its onLoaded
            // on each call.
            proxy = trs.root.GetComponent<LoadProxy>();
            if (proxy == null)
            {
                proxy = trs.root.gameObject.AddComponent<LoadProxy>();
            }
            proxy.onLoaded = (obj, _proxy) =>
            {
                chara_view = View.Create(obj, trs, "shop_buy", "idle");
                if (chara_view != null)
                {
                    // Without a voice path the character lip-syncs to the message text; with one
                    // it plays that voice from the serif cue sheet.
                    if (string.IsNullOrEmpty(vo_path))
                    {
                        chara_view.PlayLipSync(vo_msg);
                    }
                    else
                    {
                        chara_view.SetVoice(vo_path, Peltevex.Game.Facility.Serif.CueSheetName);
                    }
                }
            };
            ProxyManager.Load(View.GetPath(name), proxy);
        }

    }
}
