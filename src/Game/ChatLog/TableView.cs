/*
 * Holds the ChatManager.ChatData rows behind a chat table. Setup replaces every row and scrolls to
 * the start. UpdateList appends only rows not already held, trimming the oldest past the manager's
 * capacity. CellSizeAtIndex picks each row's height from its uid.
 */
using System.Collections.Generic;
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Sys.Chat;
using Peltevex.Sys.UI;

namespace Peltevex
{
    namespace Game
    {
        namespace ChatLog
        {
            public class TableView : TableViewController<ChatManager.ChatData>
            { 
                [SerializeField]
                private float boxSize;
                [SerializeField]
                private float chSize;

                public void Setup(List<ChatManager.ChatData> datas)
                {
                    this.tableData.Clear();
                    this.tableData.AddRange(datas);

                    base.UpdateContents();

                    base.SetScrollPos(0f);
                }

                public void UpdateList(List<ChatManager.ChatData> datas)
                {
                    for (int i = 0; i < datas.Count; i++)
                    {
                        // Rows already in the list are skipped, so passing the full message list
                        // again adds only the new entries.
                        if (!tableData.Contains(datas[i]))
                        {
                            tableData.Add(datas[i]);
                            // Each add trims at most one row from the front. With capacity 50 and
                            // 50 rows, adding one gives 51, then index 0 is removed to return to
                            // 50.
                            if (this.tableData.Count > ChatManager.Instance.M_MessageCapacity)
                            {
                                tableData.RemoveAt(0);
                            }
                        }
                    }
                    base.UpdateContents();
                }

                protected override float CellSizeAtIndex(int index)
                {
                    // An out-of-range index gets zero size. A uid of -1 selects chSize and any
                    // other uid selects boxSize.
                    if (index < 0 || index > tableData.Count - 1) return 0F;

                    var data = tableData[index];

                    if (data.uid != -1) return boxSize;

                    return chSize;
                }
            }
        }
    }
}
