/*
 * Sends the learn execution request and records in error whether the response code was nonzero.
 */
using Peltevex.Game;
using Peltevex.Http.Devil;
using Peltevex.Http.Learn;
using System;

namespace Peltevex.Scenes.Learn.DoLearn
{
    public class Connect
    {
        public bool error;

        public void RequestLearnExec(long base_devil, long ingredient, int ingredient_item,
            bool is_skill_card, int skil_idx, int skill_id,
            Action<LearnExecResponse, int> callback)
        {
            // is_skill_card goes out as 1 or 0, and the slot index as skil_idx plus one, so slot 0
            // is sent as 1.
            Peltevex.Game.Connect.Request(
                Peltevex.Http.Learn.LearnExecRequest.Create(
                    base_devil, ingredient, ingredient_item, is_skill_card ? 1 : 0, skil_idx+1, skill_id),
                (_res, _res_code, _error_msg) =>
                {
                    error = !(_res_code == 0);
                    callback(_res as LearnExecResponse, _res_code);
                },
                true, false);
        }
    }

}
