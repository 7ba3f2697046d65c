/*
 * Turns a friend's devil list and summoner into a one-entry party array for display. The scene
 * stores user_id and user_name before Initialize fills slot 0 of the array that Friend_party
 * returns.
 */
namespace Peltevex.Scenes.Friend.Party
{
    /// <summary>
    /// フレンドのパーティ確認のモデル
    /// 受け取った悪魔と召喚士から表示用のパーティを一つ作る
    /// </summary>
    public class Model
    {
        public int user_id;
        public string user_name;

        /// <summary>
        /// 表示するパーティ
        /// </summary>
        public Game.Party.Model.Party[] Friend_party { get { return this.friend_party; } }

        private Game.Party.Model.Party[] friend_party = new Game.Party.Model.Party[1];

        /// <summary>
        /// 悪魔は先頭から4体まで並べる。足りない枠は空のまま
        /// </summary>
        public void Initialize(Http.Devil.SCDevil[] devils, Http.Summoner.SCSummoner summoner)
        {
            // A null list is treated as empty, so the party still gets four empty slots.
            if (devils == null)
            {
                devils = new Http.Devil.SCDevil[0];
            }

            // The metadata describes one current leader entry with index 1. Its devil ids come
            // from the whole list, not only the first four.
            Http.Party.SCParty part = new Http.Party.SCParty();
            part.current = 1;
            part.is_leader = true;
            part.is_gd = false;
            part.data = new Http.Party.SCPartyData[1];

            Http.Party.SCPartyData pdata = new Http.Party.SCPartyData();
            pdata.idx = 1;
            pdata.devils = Game.DevilList.Model.GetUniqIds(devils);
            part.data[0] = pdata;

            Http.Devil.SCDevil[][] party_devils = new Http.Devil.SCDevil[1][];
            party_devils[0] = new Http.Devil.SCDevil[4];
            // At most four devils are copied. With 6 devils, Min gives 4 and the last two are
            // dropped. With 2 devils, slots 2 and 3 stay null.
            System.Array.Copy(devils, party_devils[0], System.Math.Min(devils.Length, 4));

            this.friend_party[0] = new Game.Party.Model.Party(summoner, party_devils, part, false, -1);
        }
    }
}
