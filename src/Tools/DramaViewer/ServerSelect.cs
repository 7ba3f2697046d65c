/*
 * Lets the user pick one of four fixed server roots, then asks that server for the remaining
 * endpoints before moving to login. Each button registers its URL as the "root" server and sends a
 * GetUrlRequest. The reply supplies the "sim" server root, the asset bundle location and version,
 * and several static URLs and revision values. BaseScene.SetLogin then shows the next screen.
 */
using UnityEngine.Events;
using TALVORA.Common;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http;
using Peltevex.Server;
using UnityEngine;
using System.IO;
using TALVORA.Ab;
using UIButton = UnityEngine.UI.Button;

namespace Peltevex.Tools.DramaViewer
{
    public class ServerSelect : MonoBehaviour
    {
        public UIButton buttonServer1_;
        public UIButton buttonServer2_;
        public UIButton buttonServer3_;
        public UIButton buttonServer4_;
        private BaseScene base_;

        /// <summary>
        /// Listeners are added without removing earlier ones, so calling Setup again makes one
        /// click send duplicate requests.
        /// </summary>
        public void Setup(BaseScene base_)
        {
            this.base_ = base_;
            gameObject.SetActive(true);
            buttonServer1_.onClick.AddListener(onClickServer1);
            buttonServer2_.onClick.AddListener(onClickServer2);
            buttonServer3_.onClick.AddListener(onClickServer3);
            buttonServer4_.onClick.AddListener(onClickServer4);
        }

        private void onClickServer1()
        {
            SetServer("https://dev-01.gameserver.example/socialsv/");
        }

        private void onClickServer2()
        {
            SetServer("https://dev-02.gameserver.example/socialsv/");
        }

        private void onClickServer3()
        {
            SetServer("https://dev-03.gameserver.example/socialsv/");
        }

        private void onClickServer4()
        {
            SetServer("https://dev-04.gameserver.example/socialsv/");
        }

        /// <summary>
        /// Points the "root" server entry at url, then sends GetUrlRequest.
        /// </summary>
        private void SetServer(string url)
        {
            TALVORA.Http.Manager.SetServerRoot("root", url);
            int user_type = 1;
            user_type = 2;

            base_.Connect_.Request(
            GetUrlRequest.Create(
                Application.version,
                user_type,
                Static.LanguageServerCode,
                BundleVersion.GetBundleIdentifier()),
            (res, status, error_message) =>
            {
                // A null reply ends here with no message, and the buttons stay up so another
                // server can be picked.
                if (res != null)
                {
                    var gur = res as GetUrlResponse;
                    TALVORA.Http.Manager.SetServerRoot("sim", gur.base_data_url);
                    {
                        // Asset bundles are initialized from the reply before the login screen
                        // appears, where Login loads tagged data from them.
                        TALVORA.Ab.Manager.Initialize(gur.asset_bundle_url, gur.asset_bundle_version,
                            Static.LanguageAssetBundleCode);
                        TALVORA.Common.Verbose<TALVORA.Ab.Verbose>.Enabled = true;
                    }
                    Static.WebURL = gur.web_url;
                    Static.StoreURL = gur.store_url;
                    Static.ServerBranch = gur.sv_branch;
                    // Records three server values as extra data under fixed labels.
                    SmartBeat.SmartBeat.addExtraData("Simサーバー", gur.base_data_url);
                    SmartBeat.SmartBeat.addExtraData("Chatサーバー", gur.chat_url);
                    SmartBeat.SmartBeat.addExtraData("サーバーリビジョン", gur.sv_revision);
                    Static.ServerRevision = gur.sv_revision;
                    // Only a non-null reply moves on to login.
                    base_.SetLogin();
                }
            });
        }
    }
}
