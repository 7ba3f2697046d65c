/*
 * Three request wrappers over Game.Connect. In each callback the shared error flag is set from the
 * response code, true when the code is non-zero, and then the response, cast to its type, goes to
 * the callback. Because error is a single field, it reflects whichever response arrived last.
 */
using Peltevex.Http.SpecialDungeon;
using Peltevex.Http.Item;

using System;
namespace Peltevex.Game.SpecialDungeon
{
    public class Connect
    {
        public bool error = false;

        public void RequestSpecialDungeon( Action<SpecialDungeonResponse> callback )
        {
            var req = SpecialDungeonRequest.Create();

            Peltevex.Game.Connect.Request(req, (_res, _res_code, _error_msg) =>
            {
                // as yields null if the response is of another type, and the callback is still
                // called with that null. The error message is not passed on, so callers check
                // error.
                var res = _res as SpecialDungeonResponse;

                error = false;
                if ( _res_code != 0 )
                {
                    error = true;
                }

                if ( callback != null )
                {
                    callback(res);
                }
            });
        }

        public void RequestSpecialDungeonList( int type, Action<SpecialDungeonListResponse> callback )
        {
            var req = SpecialDungeonListRequest.Create(type);

            Peltevex.Game.Connect.Request(req, (_res, _res_code, _error_msg) =>
            {
                var res = _res as SpecialDungeonListResponse;

                error = false;
                if ( _res_code != 0 )
                {
                    error = true;
                }

                if ( callback != null )
                {
                    callback(res);
                }

            });
        }


        public void RequestUseItem( Action<ItemUseResponse> callback )
        {
            // The request arguments are fixed, so callers supply only the callback.
            var req = ItemUseRequest.Create(3200, 1, -1, -1);

            Peltevex.Game.Connect.Request(req, (_res, _res_code, _error_msg) =>
            {
                var res = _res as ItemUseResponse;

                error = false;
                if ( _res_code != 0 )
                {
                    error = true;
                }

                if ( callback != null )
                {
                    callback(res);
                }

            });
        }


    }
}
