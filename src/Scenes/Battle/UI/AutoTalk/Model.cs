/*
 * Converts between the dialog's three-way Type and AutoMode.TalkAutoType in both directions. Auto,
 * Manual and Ignore map to their namesakes, and any other value falls back to Manual. The two
 * conversions therefore round-trip for the three named values.
 */
using UnityEngine;

namespace Peltevex
{
namespace Scenes.Battle.UI.AutoTalk
{
    /// <summary>
    /// データ.
    /// </summary>
    public class Model
    {
        #region エナム
        /// <summary>フラグ.</summary>
        public enum Type
        {
            /// <summary>
            /// Manual is 0, so a default-initialized Type is Manual.
            /// </summary>
            Manual = 0,     // 手動
            Auto,           // 自動
            Ignore,         // 無視
        }
        #endregion

        #region 関数
        /// <summary>会話有り、無しの型.</summary>
        public static AutoMode.TalkAutoType ChangeTalkAutoType(Type type)
        {
            switch (type)
            {
                case Type.Auto:     return AutoMode.TalkAutoType.Auto;
                case Type.Manual:   return AutoMode.TalkAutoType.Manual;
                case Type.Ignore:   return AutoMode.TalkAutoType.Ignore;
                default:            return AutoMode.TalkAutoType.Manual;
            }
        }

        /// <summary>会話有り、無しの型.</summary>
        public static Type ChangeModelType(AutoMode.TalkAutoType type)
        {
            switch (type)
            {
                case AutoMode.TalkAutoType.Auto:    return Type.Auto;
                case AutoMode.TalkAutoType.Manual:  return Type.Manual;
                case AutoMode.TalkAutoType.Ignore:  return Type.Ignore;
                default:                            return Type.Manual;
            }
        }
        #endregion
    }
}
}
