/*
 * Carries the values the fusion result scene needs: the result devil, the offer, the fusion
 * manager and the isMulti and isReview flags, all set once by the constructor.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Peltevex.Http.Devil;
using Peltevex.Http.DevilSkill;
using Peltevex.Http.Offer;

namespace Peltevex.Scenes.Fusion.FusionResult
{
    /*--------------------------------*
     * 融合時シーンで使う変数宣言
     *--------------------------------*/
    public class Argument
    {
        public SCDevil resultDevil;
        public SCOffer offer;
        public bool isMulti;
        public Game.Fusion.Manager fusionMng;
        public bool isReview;
        public Argument(SCDevil _resultDevil, SCOffer _offer, Game.Fusion.Manager fmng, bool _isMulti, bool _isReview)
        {
            this.resultDevil = _resultDevil;
            this.offer = _offer;
            this.isMulti = _isMulti;
            this.fusionMng = fmng;
            this.isReview = _isReview;
        }
    }
}
