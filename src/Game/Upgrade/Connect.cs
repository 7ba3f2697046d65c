/*
 * Sends a facility level-up request for the given id. The response, or null if it is not a
 * FacilityLevelUpResponse, goes to callback with its code.
 */
using System;
using Peltevex.Http.Facility;

namespace Peltevex.Game.Upgrade
{
	public class Connect
	{
		public void RequestFacilityLevelUp( int id, Action<FacilityLevelUpResponse,int> callback )
		{
			Peltevex.Game.Connect.Request( FacilityLevelUpRequest.Create(id), ( TALVORA.Http.Response _res, int _res_code, string _error_msg ) =>
			{
				var res = _res as FacilityLevelUpResponse;
				if( callback != null )
				{
					callback( res, _res_code );
				}
			}, true );
		}


	}
}
