/*
 * Runs a transition made of PartsLocator children. Create loads the prefab and calls Setup, which
 * hides every part and copies the Canvas sorting order onto the parts and sprites. Play(true)
 * shows the parts, and IsDone reports completion once every part has finished.
 */
using UnityEngine;
using TALVORA.Scene;

namespace Peltevex
{
	namespace Game
	{
		namespace Result
		{
			/// <summary>
			/// <para>演出表示マネージャ</para>
			/// </summary>
			public class Wipe : MonoBehaviour, ITransition
			{
				/// <summary>
				/// Latched completion flag: once true it stays true until Play(true) or Setup
				/// clears it.
				/// </summary>
				private bool isDone;

				[SerializeField] private Common.UI.PartsLocator[] root;

				/// <summary>
				/// 遷移終了判定
				/// </summary>
				public bool IsDone
				{
					// While not yet done, the flag is recomputed as the AND of every part's
					// IsDone, so a finished transition skips the loop. An empty root array counts
					// as done on the first read.
					get { 
						if( isDone == true ) {
							return isDone;
						}
						isDone = true;
						foreach( Common.UI.PartsLocator partsLocator in root ) {
							isDone &= partsLocator.IsDone;
						}
						return isDone;
					}
				}
				
				/// <summary>
				/// 遷移終了した時にtrueとなるフラグ.
				/// Playの呼び出しで遷移終了のフラグが落として、
				/// アプリ側で処理と終わり、アプリ側でIsStableをtrueにセットする
				/// </summary>
				public bool IsStable { get; set; }
				
				/// <summary>
				/// 演出を開始
				/// </summary>
				public void Play( bool forward ) {
					if( forward == true ) {
						isDone = false;
						foreach( Common.UI.PartsLocator partsLocator in root ) {
							partsLocator.gameObject.SetActive( true );
						}
					}else{
						// A backward play shows nothing and reports done at once.
						isDone = true;
					}
				}

				/// <summary>
				/// プレハブを作成して返す
				/// </summary>
				public static Wipe Create()
				{
					Wipe ret = Sys.UI.Manager.Create<Wipe>("Prefabs/Result/result_wipe", null, null, null, TALVORA.uGUI.Layer.UI, true);
					ret.Setup();
					return ret;
				}
				
				public void Setup()
				{
					int order = 0;
					// Without a Canvas component, order stays 0 for every sprite and part.
					var canvas = GetComponent<Canvas>();
					if (canvas != null)
					{
						order = canvas.sortingOrder;
					}

					var items = GetComponentsInChildren<SpriteRenderer>();
					for (int i = 0; i < items.Length; i++)
					{
						var item = items[i];
						item.sortingOrder = order;
					}
					
					foreach( Common.UI.PartsLocator partsLocator in root ) {
						partsLocator.gameObject.SetActive( false );
						partsLocator.PartsOrderInLayer = order;
					}
					isDone = false;
				}
				
				// Update is called once per frame
				public void Update () {
				}
			}
		}
	}
}
