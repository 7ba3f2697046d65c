/*
 * Plain data describing one dialog button: size, color, display text, label, click action, close
 * behaviour and click sound. The presets build a new instance on every access and fetch their text
 * from TALVORA.Text.Manager each time, so callers can edit the result freely. Create fills every
 * field from its arguments.
 */
using System;
using Peltevex.Common.UI;
using TALVORA;
using TALVORA.Common;

namespace Peltevex.Common.UI.Dialog
{
    /// <summary>
    /// ダイアログボタンデータ
    /// </summary>
    public class Button
    {
        public ButtonCommon.Size        size;
        public ButtonCommon.Color       color;
        public string                   label;
        /// <summary>
        /// label is kept apart from the displayed text. Presets set only text and leave label null,
        /// while Create defaults label to an empty string.
        /// </summary>
        public string                   text;
        public Action                   onClick;
        public string                   tag;
        /// <summary>
        /// Stays true for every preset; only Create's isClose argument or direct assignment sets it
        /// to false.
        /// </summary>
        public bool                     isClose = true;
        /// <summary>
        /// Presets keep this default except Cancel and the cancel half of OkCancel, which use
        /// CancelNormal.
        /// </summary>
        public SE.Cue                   cue = SE.Cue.DecideNormal;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        public static Button Close 
        {
            get
            {
                // Close and Cancel share size and color, and differ in text and, for Cancel, in
                // sound.
                return new Button()
                {
                    size = ButtonCommon.Size.Medium,
                    color = ButtonCommon.Color.Blue,
                    text = TALVORA.Text.Manager.GetText("common_close"),
                };
            }
        }

        /// <summary>
        /// OKボタン
        /// </summary>
        public static Button Ok
        {
            // Ok differs from Close only in its Yellow color and common_ok text.
            get
            {
                return new Button()
                {
                    size = ButtonCommon.Size.Medium,
                    color = ButtonCommon.Color.Yellow,
                    text = TALVORA.Text.Manager.GetText("common_ok"),
                };
            }
        }
        
        /// <summary>
        /// キャンセルボタン
        /// </summary>
        public static Button Cancel
        {
            get
            {
                return new Button() 
                {
                    size = ButtonCommon.Size.Medium,
                    color = ButtonCommon.Color.Blue,
                    text = TALVORA.Text.Manager.GetText("common_cancel"),
                    cue = SE.Cue.CancelNormal,
                };
            }
        }

        /// <summary>
        /// OK、キャンセルボタン
        /// </summary>
        public static Button[] OkCancel
        {
            get
            {
                // Cancel comes first and OK second. Both are Medium, with Blue for cancel and
                // Yellow for OK.
                return new Button[2]
                {
                    new Button()
                    {
                        size = ButtonCommon.Size.Medium, 
                        color = ButtonCommon.Color.Blue,
                        text = TALVORA.Text.Manager.GetText("common_cancel"),
                        cue = SE.Cue.CancelNormal,
                    },
                    new Button() 
                    {
                        size = ButtonCommon.Size.Medium, 
                        color = ButtonCommon.Color.Yellow,
                        text = TALVORA.Text.Manager.GetText("common_ok"),
                    },
                };
            }
        }
        
        /// <summary>
        /// ボタン生成
        /// </summary>
        /// <param name="text">ボタンに表示するテキスト</param>
        /// <param name="label">ボタン名（バックでキャンセルを検知するのに使用）</param>
        public static Button Create(
            ButtonCommon.Size size, 
            ButtonCommon.Color color, 
            string text, 
            string label = "", 
            Action onClick = null, 
            bool isClose = true,
            SE.Cue cue = SE.Cue.DecideNormal,
            string tag = "")
        {
            // Tag defaults to an empty string here, while the presets leave it null.
            return new Button()
            {
                size = size,
                color = color,
                text = text,
                label = label,
                onClick = onClick,
                isClose = isClose,
                cue = cue,
                tag = tag
            };
        }
    }
}
