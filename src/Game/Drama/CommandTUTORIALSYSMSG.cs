/*
 * Shows a tutorial system message. Init looks up the text by id, appends it to the drama history
 * and shows it with a style index. Proc waits for a touch and the end of the system animation,
 * plus a fixed pause in auto mode. Term hides the message only when the third parameter is null or
 * empty.
 */
using System.Collections;

namespace Peltevex.Game.Drama {
	public struct CommandTUTORIALSYSMSG : ICommand{
		public CommandTUTORIALSYSMSG( Http.Drama.SCCommand command ){
			command_ = command;
		}

		public void Init( DramaPlayer drama_player )
		{
			// 話者消し
			drama_player.ClearActor(-1);
			
			// キャプチャーモードのときはコマンドをバッファリングしておく
			if( drama_player.CheckFlag( 4 ))
			{
				drama_player.PushPendingCommand(command_);
			}
			else
			{
                //text
                var gradeup_text = drama_player.FindText(command_.getParam0AsInt(0));
	
				// ドラマの履歴に繋げる
				drama_player.PushTextHistory( null, null, gradeup_text, false );
                
                // Only indices 0 to 3 pass through; anything else, such as 5 or -1, falls back to
                // 0.
                if (command_.getParam1AsInt(0) > 3 || command_.getParam1AsInt(0) < 0)
                {
                    drama_player.SetTutorialSYSMSG(gradeup_text, 0);
                }
                else
                {
                    drama_player.SetTutorialSYSMSG(gradeup_text, command_.getParam1AsInt(0));
                }
			}
		}

		public IEnumerator Proc( DramaPlayer drama_player ){
            drama_player.Is_touch(false);
            while (!drama_player.Get_is_touch(true)||!drama_player.IsEndSystemAnim())
            {
                yield return null;
			}

            //auto
            if (drama_player.IsAuto())
            {
                float auto_time = 0.0f;
                // Waits 1.5 seconds counted with unscaled delta time, so Time.timeScale does not
                // change the wait.
                while(auto_time< 1.5f)
                {
                    auto_time += UnityEngine.Time.unscaledDeltaTime;
                    yield return null;
                }
            }
		}

		public void Term( DramaPlayer drama_player ){
            if (string.IsNullOrEmpty(command_.param2))
            {
                drama_player.ClearTutorialSYSMSG();
            }

		}
		
		private Http.Drama.SCCommand command_;
	}
}
