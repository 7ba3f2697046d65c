/*
 * Plays a pickup effect for one prize. Only soul prizes and the gold, magnetite and fame items
 * have a prefab; any other prize calls finish at once and returns no view. A created view runs
 * Entry. Entry waits for the entry animation's event, calls finish, then has the player model
 * count the matching currency up from trsStartTarget toward the destination, and destroys the view
 * once that count-up reports it has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Sys.UI;

using System;
namespace Peltevex.Game.Social
{
    public class RewardItem : MonoBehaviour
    {
        [SerializeField]
        Animator anim;
        [SerializeField]
        EventReceiver animEvent;

        [SerializeField]
        Transform trsStartTarget;


        /// <summary>
        /// finish runs on both paths, at once for a prize with no prefab or later from Entry, so
        /// callers must allow for a null return.
        /// </summary>
        public static RewardItem Create(Http.Prize.SCPrize prize, Transform _trsDestTarget, Action finish, Transform parent, string group)
        {
            string prefabName = "Prefabs/Social/";

            bool is_ok = false;
            if ( prize.type == (int)Http.Prize.Type.Soul )
            {
                prefabName += "reward_cp";
                is_ok = true;
            }
            else if ( prize.type == (int)Http.Prize.Type.Item )
            {
                switch ( prize.id )
                {
                case Server.Define.Item.GOLD:        prefabName += "reward_gold";       is_ok = true; break;
                case Server.Define.Item.MAGNETITE:        prefabName += "reward_magnetite";  is_ok = true; break;
                case Server.Define.Item.FAME:        prefabName += "reward_fame";       is_ok = true; break;
                }
            }

            if ( is_ok == false )
            {
                if ( finish != null ) { finish(); }
                return null;
            }

            var view = Manager.Create<RewardItem>(prefabName, parent, group);

            view.Setup(_trsDestTarget, prize, finish);

            return view;
        }


        void Setup(Transform _trsDestTarget, Http.Prize.SCPrize prize, Action finish)
        {
            StartCoroutine(Entry(_trsDestTarget, prize, finish));
        }

        IEnumerator Entry(Transform _trsDestTarget, Http.Prize.SCPrize prize, Action finish)
        {
            {
                bool isFinish = false;
                // Any event from the receiver ends the wait, whatever data it carries.
                animEvent.onEvent = (d) =>
                {
                    isFinish = true;
                };
                // Clearing a pending out trigger keeps it from firing right after entry.
                anim.ResetTrigger("out");
                anim.SetTrigger("entry");
                // If the animation never sends its event, the coroutine keeps waiting and finish
                // is never called.
                while ( !isFinish ) { yield return null; }
            }

            // Detached so later animation events no longer touch the finished wait.
            animEvent.onEvent = null;

            // finish runs before the count-up, so the caller continues while the currency is still
            // animating.
            if ( finish!=null ) { finish(); }


            {
                bool isFinish = false;
                // Setup is only reached through Create, which passes only prizes that match one of
                // the branches below, so end is always handed to a count-up call.
                Action end = () => { isFinish = true; };
                // The target is the prize's own currency plus prize num: CP for a soul, else the
                // item's gold, magnetite or fame.
                if ( prize.type == (int)Http.Prize.Type.Soul )
                {
                    Game.PlayerInfo.Model.ReloadValueCP(Peltevex.Game.PlayerInfo.Model.CP + prize.num, trsStartTarget, _trsDestTarget, end);
                }
                else
                {
                    switch ( prize.id )
                    {
                    case Server.Define.Item.GOLD:        Game.PlayerInfo.Model.ReloadValueMacca(Peltevex.Game.PlayerInfo.Model.Macca + prize.num, trsStartTarget, _trsDestTarget, end); break;
                    case Server.Define.Item.MAGNETITE:   Game.PlayerInfo.Model.ReloadValueMagnetite(Peltevex.Game.PlayerInfo.Model.Mag + prize.num, trsStartTarget, _trsDestTarget, end); break;
                    case Server.Define.Item.FAME:        Game.PlayerInfo.Model.ReloadValueFame(Peltevex.Game.PlayerInfo.Model.Fame + prize.num, trsStartTarget, _trsDestTarget, end); break;
                    }
                }
                while ( !isFinish ) { yield return null; }
            }

            GameObject.Destroy(gameObject);
        }

        /// <summary>
        /// Destroying the view early also stops Entry, and if that happens before the entry event,
        /// finish never runs.
        /// </summary>
        void OnDestroy()
        {
            StopAllCoroutines();
        }
    }

}
