/*
 * Draws one party panel: the summoner's image, level and awaken mark, the player name, four devil
 * slots and the battle speed view. Setup binds the change and info buttons to the given party,
 * then calls RefreshDevils. RefreshDevils reuses or creates a DevilView per slot and forwards its
 * taps and long presses to this panel's public callbacks. Passing isPlayer false hides the plus
 * mark on each slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Http.Party;
using Peltevex.Http.Summoner;
using Peltevex.Common.UI;
using Peltevex.Http.Pvp;
using Peltevex.Game.Battle;
using Peltevex.Game.BattleParty;

namespace Peltevex.Scenes.Pvp.Briefing
{
    public class PartyView : MonoBehaviour
    {
        [SerializeField] private RawImage  rimgSummoner;
        [SerializeField] private Text      txtSummonerLv;
        [SerializeField] private Transform[] trsDevilArray;
        [SerializeField] private Game.Party.BattleSpeedView bsView;

        [SerializeField] private Button  btnChange;
        [SerializeField] private Button  btnInfo;
        [SerializeField] private Text    txtPlayerName;

        [SerializeField] Transform       trsAwaken;

        /// <summary>
        /// Fixed at four entries. RefreshDevils indexes this and trsDevilArray up to 4, so a party
        /// needs at most four devils and trsDevilArray at least four transforms.
        /// </summary>
        private Game.BattleParty.DevilView[] devilViewArray      = new Game.BattleParty.DevilView[4];

        public Action<Game.Party.Model.Party>       onChange;
        public Action<Game.Party.Model.Party>       onInfo;
        public Action<SCSummoner>              onLongPressSummoner;
        public Action<int, SCDevil>            onClickDevil;
        public Action<SCDevil, Game.Party.Model.Party> onLongPressDevil;

        public void Setup(Game.Party.Model.Party party, string playerName, bool isPlayer, string rimgName = null)
        {
            if (party == null)
            {
                return;
            }

            if (btnChange != null)
            {
                // Old listeners are removed so repeated Setup calls do not stack handlers that
                // capture an older party.
                btnChange.onClick.RemoveAllListeners();
                btnChange.onClick.AddListener(() =>
                {
                    if (onChange != null)
                    {
                        onChange(party);
                    }
                });
            }

            if (btnInfo != null)
            {
                btnInfo.onClick.RemoveAllListeners();
                btnInfo.onClick.AddListener(() =>
                {
                    if (onInfo != null)
                    {
                        onInfo(party);
                    }
                });
            }

            txtPlayerName.text = playerName;

            // サモナー画像
            if (rimgName == null)
            {
                // With no explicit image path, the summoner's tall icon is looked up by id. If
                // that summoner is not found, no image request is made.
                var summoner = Common.Context.FindSummoner(party.summoner.id);
                if (summoner != null)
                {
                    ImageLoader.Request(rimgSummoner,
                                        Common.Static.GetImageFilePath(Common.Static.Icon.SummonerTall, summoner.img),
                                        null);
                }
            }
            else
            {
                ImageLoader.Request(rimgSummoner, rimgName, null);
            }

            txtSummonerLv.text = party.summoner.level.ToString();
            // trsAwaken may be left unset; when present, it is shown only for awakened summoners.
            if (trsAwaken != null)
                trsAwaken.gameObject.SetActive(party.summoner.is_awaken);

            RefreshDevils(party, isPlayer);
        }

        public void RefreshDevils(Game.Party.Model.Party party, bool isPlayer)
        {
            // orders holds devil uniq ids in sort order, and convertSortNo gives a 1-based rank.
            // With orders [12, 5, 30], a devil of uniq 5 gets 2; an empty slot or an unlisted uniq
            // gets 0, since FindIndex returns -1.
            var orders = Game.Battle.Common.SortOrder(party.Devils);
            Func<SCDevil, int> convertSortNo = (_devil) =>
            {
                if (_devil == null)
                {
                    return 0;
                }
                return orders.FindIndex(_elm =>
                {
                    return _elm == _devil.uniq;
                }) + 1;
            };

            // i is shared by both loops. The first fills the party's slots and the second blanks
            // the rest up to 4, so three devils leave slot 3 empty.
            int i = 0;
            for (; i < party.Devils.Length; ++i)
            {
                var devil = party.Devils[i];
                int num   = convertSortNo (devil);
                if (devilViewArray[i] == null)
                {
                    devilViewArray[i] = Game.BattleParty.DevilView.Create(devil, i, num, false, false, trsDevilArray[i],false);
                }
                else
                {
                    devilViewArray[i].Setup(devil, i, num, false, false, false);
                }
                if (!isPlayer)
                {
                    devilViewArray[i].SetVisiblePlus(false);
                }

                // Handlers are assigned, not added, so each refresh replaces the previous ones.
                // The long press passes on the party captured by this call.
                devilViewArray[i].onClick = (pos, _devil) => {
                    if (onClickDevil != null)
                    {
                        onClickDevil(pos, _devil);
                    }
                };

                devilViewArray[i].onLongPress = (_devil) => {
                    if (onLongPressDevil != null)
                    {
                        onLongPressDevil(_devil, party);
                    }
                };
            }

            for (; i < 4; ++i)
            {
                if (devilViewArray[i] == null)
                {
                    devilViewArray[i] = Game.BattleParty.DevilView.Create(null, i, 0, false, false, trsDevilArray[i],false);
                }
                else
                {
                    devilViewArray[i].Setup(null, i, 0, false, false, false);
                }
                if (!isPlayer)
                {
                    devilViewArray[i].SetVisiblePlus(false);
                }
            }

            // Battle speed is set up from the same party after the slots are drawn.
            bsView.Setup(party);
        }
    }
}
