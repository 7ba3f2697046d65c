/*
 * Steps through server selection, login, drama selection and drama playback, hiding each finished
 * panel. When a drama ends, it returns to drama selection with the stored user name.
 */
using UnityEngine;

using Peltevex.Game.Drama;
using Peltevex.Sys.Sound.BGM;

namespace Peltevex.Tools.DramaViewer
{
    public class BaseScene : MonoBehaviour
    {
        public ServerSelect server_select_;         //!< サーバー選択
        public DramaSelect drama_select_;           //!< ドラマ選択
        public Login login_;                        //!< ログイン
        public GameObject bg;
        private Connect connect_ = new Connect();
        public Connect Connect_ { get { return connect_; } }        //!< 通信
        private string user_name = string.Empty;

        private bool is_active = true;

        // Use this for initialization
        void Start()
        {
            server_select_.Setup(this);
        }

        /// <summary>
        /// Searches by name each frame until the debug server-select UI is found, then hides it
        /// once and stops; GameObject.Find only sees active objects.
        /// </summary>
        void Update()
        {
            if (is_active)
            {
                var select_ui = GameObject.Find("debug_server_select_ui");
                if (select_ui != null)
                {
                    select_ui.SetActive(false);
                    is_active = false;
                }
            }
        }

        public void SetLogin()
        {
            server_select_.gameObject.SetActive(false);
            login_.Setup(this);
        }

        public void SetDramaSelect(string name)
        {
            login_.gameObject.SetActive(false);
            user_name = name;
            drama_select_.Setup(this, user_name);
        }

        public void SetDrama(string path)
        {
            bg.SetActive(false);
            drama_select_.gameObject.SetActive(false);
            // The end callback calls the BGM Player's Stop, shows the background again and reopens
            // selection for the same user.
            ViewOnDrama.Create(path, (bool is_skip) => {
                Player.Stop(false, 1f);
                bg.SetActive(true);
                SetDramaSelect(user_name);
            }, null, null, false, TALVORA.uGUI.Layer.Overlay, true);
        }
    }
}
