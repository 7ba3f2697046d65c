/*
 * Extends the shared devil-list model with the magatama response from the server. Tutorial state
 * is derived from resp.igt, so clearing it in TutorialEnd ends tutorial behaviour everywhere these
 * properties are read. The membership checks test a devil's uniq against party, helper, gate
 * dungeon and defence lists in the response.
 */
using System;
using Peltevex.Game.DevilList;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Magatama.SelectDevil
{
    //! モデル
    public class Model : Game.DevilList.Model
    {
        /// <summary>
        /// Set by Scene when the request succeeds; the properties below read it without a null
        /// check, so they need it assigned first.
        /// </summary>
        public MagatamaResponse resp;
        /// <summary>
        /// Set once the 306 tutorial selection happens and forwarded to the Equip scene.
        /// </summary>
        public bool tutorialEquip;
        /// <summary>
        /// Set by Scene after Equip returns changed devils; Control reloads the view and clears it.
        /// </summary>
        public bool equipUpdate;
        /// <summary>
        /// Devil returned by DevilSimple; Control applies it to the view and clears it.
        /// </summary>
        public SCDevil updateDevil;

        /// <summary>
        /// True exactly while the response carries tutorial data.
        /// </summary>
        public bool isTutorial {
            get { return resp.igt != null; }
        }

        public SCInGameTutorial igt
        {
            get { return resp.igt; }
        }

        public string tutorialPrefix
        {
            // Without tutorial data the prefix is an empty string and the id is 0, which matches
            // neither 306 nor 319.
            get { return (resp.igt == null) ? string.Empty : resp.igt.prfx; }
        }
        
        public int tutorialID
        {
            get { return (resp.igt == null) ? 0 : resp.igt.id; }
        }

        // マガタマ所持魔魂セット
        public void Initialize(SCDevil[] devils, int max_devil)
        {
            // Owned devils are set before the base Initialize so sorting and filtering apply to
            // this list.
            SetOwnDevils(devils, max_devil);
            Initialize("MagatamaDevil", Sort.Order, Order.Descend, Filter.Race);
            // In the tutorial the order, sort and filter are forced to fixed values so the list
            // shows the same layout each time.
            if (isTutorial)
            {
                SetOrder(false);
                SortIndex = Sort.Order;
                FilterIndex = 0;
            }
        }

        public void TutorialEnd()
        {
            // Clearing igt turns isTutorial false and tutorialID 0 from here on.
            resp.igt = null;
        }

        public bool isInParty(long uniq)
        {
            // Checks whether the uniq appears anywhere in the party list.
            return Array.Exists(resp.parties, (T) => { return T == uniq; });
        }

        public bool isHelper(long uniq)
        {
            // A devil is the helper only when its uniq equals the single helper uniq.
            return resp.helper == uniq;
        }

        public bool isGateDungeon(long uniq)
        {
            return Array.Exists(resp.dungeon_parties, (T) => { return T == uniq; });
        }

        public bool isDefence(long uniq)
        {
            // A null defence list means no devil is defending, so the check returns false.
            if (resp.defence_parties == null)
                return false;

            return Array.Exists(resp.defence_parties, (T) => { return T == uniq; });
        }
    }
}
