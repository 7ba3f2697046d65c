/*
 * Wraps two tutorial requests around Connect.Request and turns each reply into callbacks. The end
 * request removes the tutorial id from Context's local list on success. The check request passes
 * its typed response and code straight to the caller.
 */
using System;
using UnityEngine;
using Common = Peltevex.Common;

namespace Peltevex.Game.Tutorial
{
	public class TutorialDramaConnect : MonoBehaviour
	{
		public static void InGameTutorialEnd( int igt_id = 0, bool is_igt_skip = false, Action success = null, Action<int> failed = null, long tgt = 0 )
		{
			Connect.Request( Peltevex.Http.Tutorial.IngameTutorialEndRequest.Create( tgt, igt_id, (is_igt_skip ? 1 : 0)),
				( TALVORA.Http.Response _res, int _res_code, string _error_msg ) =>
				{
					var res = _res as Peltevex.Http.Tutorial.IngameTutorialEndResponse;
					// A reply that does not cast to IngameTutorialEndResponse counts as failure.
					// failed then receives the response code, or nothing happens if failed is
					// null.
					if( res != null )
					{
						// Passing 0 as igt_id removes the id reported by the server instead.
						if( igt_id != 0 )
						{
							Common.Context.RemoveInGameTutorialList( igt_id );
						}
						else
						{
							Common.Context.RemoveInGameTutorialList( res.igt_id );
						}

						//----- 成功時のアクション -----
						if( success != null )
						{
							success();
						}
					}
					//----- エラー -----
					else if( failed != null )
					{
						//----- 失敗時のアクション -----
						failed( _res_code );
					}
				}, true );
		}

		public static void InGameTutorialCheck( int tutorialId, Action<Peltevex.Http.Tutorial.IngameTutorialCheckResponse, int> endAction )
		{
			Connect.Request( Peltevex.Http.Tutorial.IngameTutorialCheckRequest.Create( tutorialId ),
				( TALVORA.Http.Response _res, int _res_code, string _error_msg ) =>
				{
					// res is null when the cast fails, so endAction must handle a null response.
					var res = _res as Peltevex.Http.Tutorial.IngameTutorialCheckResponse;

					if( endAction != null )
					{
						endAction( res, _res_code );
					}
				}, true );
		}
	}
}
