/*
 * Comment list for the review screen. Row heights are measured by laying each message into a
 * hidden text component. A message is cut after its eighth line, and the resulting height is kept
 * on the comment itself.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using TALVORA.uGUI;

using Peltevex.Game;
using Peltevex.Http.Devil;


namespace Peltevex.Scenes.DevilReview {
    public class TableView : TableViewController<SCComment> {
        [SerializeField] private TextHyphenation   txt      = null;
        [SerializeField] private float             minSize  = 0;
        [SerializeField] private float             margin   = 0;
        
        public void Setup(List<SCComment> comments) {
            tableData.Clear();
            tableData.AddRange(comments);
            this.UpdateContents();
        }

        protected override float CellSizeAtIndex(int index) {
            if(index < 0 || index > tableData.Count - 1) return 0;
            var comment = tableData[index];
            // A nonzero height means this comment was already measured, so no text layout is
            // needed.
            if (comment.height != 0) return comment.height;
            
            txt.Text = comment.msg;
            var preferredHeight = txt.TxtComp.preferredHeight;
            var msg = txt.TxtComp.text;
            
            //8行で切る
            int pos = 0;
            int i = 0;
            // The loop counts newlines in the text as the component holds it. It stops on the
            // eighth newline with pos pointing at it. With fewer newlines, IndexOf returns -1 and
            // nothing is cut. Nine lines "a" to "i" keep "a" to "h".
            while(pos < msg.Length && pos >= 0) {
                pos = msg.IndexOf('\n', pos);
                if(pos >= 0) {
                    ++i;
                    if(i < 8) {
                        ++pos;
                    }
                    else {
                        break;
                    }
                }
            }
            if(pos >= 0) {
                msg = msg.Remove(pos, msg.Length - pos);
                txt.Text = msg;
                preferredHeight = txt.TxtComp.preferredHeight;;
                comment.msg = msg;
            }
            
            // The height is margin plus text height, raised to minSize. For example, margin 20
            // plus 50 gives 70, and with minSize 100 the result is 100.
            var height = margin + preferredHeight;
            if (height < minSize) {
               height = minSize;
            }
            comment.height = height;
            return comment.height;
        }
    }
}
