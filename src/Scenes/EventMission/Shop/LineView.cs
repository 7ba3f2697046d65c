/*
 * Shows one row of up to NUM event shop items starting at a given index. It creates an ItemView in
 * each slot and forwards its clicks through onClick. Refresh hides slots past the end of the array
 * and updates existing views with their new items.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Peltevex.Http.Game;
using Peltevex.Http.Prize;
using Peltevex.Http.Shop;
using TALVORA.uGUI;

namespace Peltevex.Scenes.EventMission.Shop
{
  public class LineView : MonoBehaviour
  {
    /// <summary>
    /// 列の一行ごとの View.
    /// </summary>
    
    public const int NUM = 2;
    public System.Action<SCProductItem> onClick;

    [SerializeField]
    private Transform[] trsContentArray;
    [SerializeField]
    private AlphaMaskItem alpha_mask_item;

    private ItemView[] itemViewArray = new ItemView[NUM];
    
    public static LineView Create(Model model, SCProductItem[] items, int idx, Transform root)
    {
      var inst = Peltevex.Sys.UI.Manager.Create<LineView>("Prefabs/EventMission/Shop/evemt_trading_line", root, "pvp_shop");
      inst.Setup(model, items, idx);
      return inst;
    }

    public void Setup(Model model, SCProductItem[] items, int idx)
    {
      for(int i = 0; i < NUM; i++) {
        var set_number = i + idx;
        // With 5 items and idx 4, only slot 0 is filled before the loop stops.
        if(set_number >= items.Length)
          break;

        itemViewArray[i] = ItemView.Create(model, items[set_number], trsContentArray[i]);
        itemViewArray[i].onClick = (_item)=>{
          if(onClick != null) onClick(_item);
        };
      }
    }

    public void Refresh(SCProductItem[] items, int idx) {
      for(int i = 0; i < itemViewArray.Length; i++) {
        var set_number = i + idx;
        if(set_number >= items.Length) {
          if(itemViewArray[i] != null) itemViewArray[i].gameObject.SetActive(false);
          continue;
        }

        // Only slots that Setup created are refreshed, and the alpha mask is reapplied after each
        // update.
        if(itemViewArray[i] != null) {
          itemViewArray[i].Refresh(items[set_number]);
          this.alpha_mask_item.Apply();
        }
      }
    }
  }
}
