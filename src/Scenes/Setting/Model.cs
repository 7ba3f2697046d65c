/*
 * Holds the settings data received by the scene's settings request. Setting_data is unset until
 * Initialize stores it, and then returns whatever was stored.
 */
using Peltevex.Http.Setting;
using Peltevex.Http.User;
namespace Peltevex.Scenes.Setting
{
    public class Model
    {
        private Peltevex.Http.Setting.SCSetting setting_data;

        #region プロパティ
        /// <summary>
        /// 設定データ
        /// </summary>
        public Peltevex.Http.Setting.SCSetting Setting_data
        {
            get
            {
                return setting_data;
            }
        }


        #endregion

        /// <summary>
        /// 設定の初期化
        /// </summary>
        /// <param name="setting_data"></param>
        public void Initialize(
            Peltevex.Http.Setting.SCSetting setting_data

        )
        {
            this.setting_data = setting_data;
        }
    }
}
