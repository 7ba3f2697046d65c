/*
 * Runs the evolve execution scene. On init it registers two progress steps, sends the exec
 * request, loads the base devil's model bundle and starts a loading coroutine. A success response
 * writes results and money into the shared model, and a failure goes back to the previous scene.
 * After a connect or bundle failure, the lifecycle methods return early. The Loading coroutine
 * shows an indicator only when loading lasts past one second.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.Sound.BGM;

namespace Peltevex.Scenes.Evolve.DoEvolve
{
	public class Scene: Common.Scene.Base
	{
        //==================================================
        // 引数
        //==================================================

        public Argument argument;
        

		//==================================================

		readonly uint ProgressID_Connect = calcHash( "connect" );
        /// <summary>
        /// Progress id that is marked done after AbInitLoader reports its result.
        /// </summary>
        readonly uint ProgressID_Ab = calcHash("ab");
        
        Control control_;
		Model model_;
		Connect connect_ = new Connect();

        /// <summary>
        /// Scene 初期化
        /// </summary>
		override public void OnInitScene()
		{
            // Back navigation stays off for the whole scene.
            enableBack = false;
            addProgress(ProgressID_Connect);
            addProgress(ProgressID_Ab);
            control_.OnInit();
            Connect();
            LoadAB();

            startCoroutine("Loading", Loading());
        }

		/// <summary>
		/// Scene 開始
		/// </summary>
		override public void OnStartScene()
		{
            if( connect_.error )
            {
                return;
            }
            control_.OnStart();
            // Stops the BGM player as the evolve starts.
            Player.Stop( true, 1f );
        }

		/// <summary>
		/// 処理開始
		/// </summary>
		override public void OnStartControl()
		{
            if( connect_.error )
            {
                return;
            }
            control_.StartControl();
        }

		/// <summary>
		/// 処理停止
		/// </summary>
		override public void OnStopControl()
		{
            if( connect_.error )
            {
                return;
            }
            enableBack = false;
            control_.StopControl();
        }

		/// <summary>
		/// Scene 終了
		/// </summary>
		override public void OnEndScene()
		{
            if( connect_.error )
            {
                return;
            }

            control_.OnEnd();
        }

        protected override void OnOverrideDestroyScene()
        {
            TALVORA.uGUI.Manager.ClearGroup("evolve_do_evolve");

            //ここで合成前の悪魔モデルを破棄
            var model = Peltevex.Common.Context.FindDevil(model_.base_devil.id);
            // Rebuilds the same bundle name that LoadAB loaded, so this unloads it.
            string name = "dvl_mdl_" + model.img + ".prefab";

            TALVORA.Ab.Manager.Unload(TALVORA.Ab.Manager.GetData(name));
        }

        override public void OnBackScene()
        {
            base.OnBackScene();
        }

		/// <summary>
		/// 別のシーンに遷移する
		/// </summary>
		public void OnNextScene( string sceneId, object arg )
		{
			Sys.Scene.Manager.Add( sceneId, arg );
		}

		/// <summary>
		/// 別のシーンに追加する
		/// </summary>
		public void OnAddScene( string sceneId, object arg = null )
		{
            Sys.Scene.Manager.Add( sceneId, arg );
        }

        /// <summary>
        /// 引数を受け取ったりしちゃったり
        /// </summary>
        protected override void ReceiveArgument(string prevSceneId, object arg)
        {
            base.ReceiveArgument(prevSceneId, arg);

            // Connect and LoadAB read model_, which is set here from the argument.
            argument = (Argument)arg;

            control_.model_ = argument.model;
            model_ = argument.model;
        }

        /// <summary>
        /// サーバ通信開始
        /// </summary>
		void Connect()
        {
            // Splits the item dictionary into parallel key and count arrays, then maps each key to
            // an item id. Example: {301:2} becomes ids [ToItemId(301)] and counts [2].
            int count = model_.ingredient_devil_item.Count;
            int[] devil_id = new int[count];
            int[] num = new int[count];
            int index = 0;
            foreach (var item in model_.ingredient_devil_item)
            {
                devil_id[index] = item.Key;
                num[index] = item.Value;
                ++index;
            }
            devil_id = devil_id.Select(dvlId => model_.ToItemId(dvlId)).ToArray();

            connect_.RequestEvolveExec(model_.base_devil.uniq, model_.ingredient_devil, devil_id, num,(Http.Evolve.EvolveExecResponse res, int res_code)=>
            {
                if (res_code == 0)
                {
                    model_.result_devil = res.result_devil;
                    model_.devil_status = res.devil_status;
                    model_.limited_bonus = res.limited_bonus;
                    model_.isReview = res.is_review;

                    // マッカ情報をローカルに反映
                    Game.PlayerInfo.Model.SetMacca(res.money);
                }
                else
                {
                    // 合成に失敗した場合は合成画面に戻す
                    OnBackScene();
                }
                // Runs on success and on failure alike, so Loading's wait on the connect step
                // always ends.
                setDoneProgress(ProgressID_Connect);
           });
        }

        void LoadAB()
        {
            var model = Peltevex.Common.Context.FindDevil(model_.base_devil.id);
            string name = "dvl_mdl_" + model.img + ".prefab";
            TALVORA.Ab.Manager.Load( TALVORA.Ab.Manager.GetData( name ), null, false );

            Peltevex.Common.AbInitLoader.Setup((_success) => {
                // ORed in, so a failed bundle setup sets the error flag and does not clear one set
                // by the request.
                connect_.error |= !_success;
                setDoneProgress(ProgressID_Ab);
            });
        }

        /// <summary>
        /// ローディング処理を行う
        /// </summary>
		IEnumerator Loading()
		{
            // Stops without an indicator if the connect step ended in an error.
            while( !checkDoneProgress( ProgressID_Connect ) )
            {
                yield return null;
            }
            // connect has error
            if( connect_.error )
            {
                yield break;
            }


			// Uses real time, so Time.timeScale does not affect the wait. Example: if both steps
			// finish by 0.8 s, no indicator is shown.
			float current  = Time.realtimeSinceStartup;
			float wait     = current + 1.0f;
			while (Time.realtimeSinceStartup < wait)
			{
				if (isDoneProgressAll())
				{
					yield break;
				}
				yield return null;
			}

			// 1秒以上ロードに時間がかかるの場合、ローディングを表示する
			bool isIndicator = false;
			if (!isDoneProgressAll())
			{
				Indicator.Start(false);
				isIndicator = true;
			}

			while (!isDoneProgressAll())
			{
				yield return null;
			}

			// ローディング中
			if (isIndicator)
			{
				Indicator.Stop();
			}
		}
	}

}
