/*
 * Sends guild searches and passes each reply to the callback cast as GuildSearchResponse, so other
 * results arrive as null. The parameterless overload uses fixed criteria and sets the public error
 * flag. The other overload takes caller criteria and sends available as 1 or 0.
 */
using System;
using TALVORA.Http;
using Peltevex.Http;
using Peltevex.Http.Guild;

namespace Peltevex.Scenes.Guild.Search {
	/// <summary>
	/// Connect.
	/// </summary>
	public class Connect {
        /// <summary>
        /// 通信FLAG
        /// </summary>
        public bool error = false;

		/// <summary>
		/// ギルド検索.
		/// </summary>
		public void RequestGuildSearch(Action<GuildSearchResponse> callback) {
			var name = string.Empty;
            var style = 7;
            var entry = 3;
            // available is sent as the int 0, the same value the other overload sends for false.
            var available = 0;
			Game.Guild.Connect.Request (
                GuildSearchRequest.Create(
                    name, 
                    style,
                    entry,
                    available
                ),
                (_res, _res_code, _error_msg) => {
                    var res = _res as GuildSearchResponse;
                    // error records whether this search got a GuildSearchResponse. The callback
                    // runs either way and gets null on failure.
                    if(res!=null)
                    {
                        this.error = false;
                    }
                    else
                    {
                        this.error = true;
                    }
                    if (callback != null)
                    {
                        callback(res);
                    }
                },
                true
            );
        }

		/// <summary>
		/// ギルド検索.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="style">Style.</param>
		/// <param name="entry">Entry.</param>
		/// <param name="available">Available.</param>
		/// <param name="callback">Callback.</param>
		public void RequestGuildSearch(string name, int style, int entry, bool available, Action<GuildSearchResponse> callback) {
			Game.Guild.Connect.Request (
				GuildSearchRequest.Create(
					name, 
					style,
					entry,
					available?1:0
				),
                (_res, _res_code, _error_msg) => {
                // This overload never touches error, so the flag reflects only the parameterless
                // search.
                var res = _res as GuildSearchResponse;
                if (callback != null)
                {
                    callback(res);
                }
            },
            true
            );
		}
	}
}
