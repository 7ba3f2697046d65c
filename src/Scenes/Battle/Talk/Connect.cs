/*
 * Sends the battle talk request. RequestTalk converts the used items to JSON, builds a
 * BattleTalkRequest and sends it through Game.Connect, and finised receives the response.
 */
using Peltevex.Http.Battle;
using Peltevex.Http.Item;
using TALVORA.Http;

namespace Peltevex.Scenes.Battle.Talk
{
    public struct Connect
    {
        public bool Error
        {
            get;
            set;
        }

        public int Stage
        {
            get;
            private set;
        }

        /// <summary>
        /// 会話情報を受信するリクエスト送信
        /// </summary>
        /// <param name="tgt">バトルID</param>
        /// <param name="talk_type">会話の種類</param>
        /// <param name="select">所持スキル選択を受けて選択されたアビリティ番号（片方成功目の選択肢の場合は所持アビ(鼓舞、吸収、禁呪、融合)の選択最後に送信するように）</param>
        /// <param name="is_contract"></param>
        /// <param name="is_all_dead"></param>
        /// <param name="use_item"></param>
        /// <param name="finised"></param>
        public void RequestTalk(long tgt, int select, int talk_type, int is_contract, int is_all_dead, SCItem[] use_item, System.Action<Response, int, string> finised)
        {
            // Create takes select before talk_type, in the same order as this signature, so the
            // two ints must not be swapped at call sites.
            Game.Connect.Request(BattleTalkRequest.Create(tgt, select, talk_type, is_contract, is_all_dead, SCItem.ToJson(use_item)), finised);
        }
    }
}
