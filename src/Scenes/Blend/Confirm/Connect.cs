/*
 * Sends the blend execution request for a source and target id and passes the typed response to
 * the callback. error records whether the last reply had a non-zero result code. The callback runs
 * either way, with res null when the response is not a BlendExecResponse.
 */
using System;
using UnityEngine;
using TALVORA.Http;
using Peltevex.Game;
using Peltevex.Sys.Scene;

namespace Peltevex.Scenes.Blend.Confirm{
	public class Connect {

		public bool error = false;

		public Connect(){
		}

		public void RequestBlendExec(int before_id,int after_id,Action<Peltevex.Http.Blend.BlendExecResponse> callback){
			Peltevex.Game.Connect.Request( Peltevex.Http.Blend.BlendExecRequest.Create( before_id, after_id) , delegate(TALVORA.Http.Response _res, int _res_code, string _error_msg) {
				Peltevex.Http.Blend.BlendExecResponse res = _res as Peltevex.Http.Blend.BlendExecResponse;
				error = false;
				if(_res_code!=0){
					error = true;
				}
				if(callback!=null) callback(res);
			},true,false,false);
		}
	}
}
