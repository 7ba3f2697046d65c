/*
 * Extends SCObsDevil with a press-turn value and works out magatama set bonuses. Parsing handles
 * pressturn here and passes every other key to the base parser. clone and copyTo add pressturn on
 * top of the base copy. getMgtmSetBD counts the devil's magatama by series, checks each count
 * against the battle data's set effects, and caches the result.
 */
using System;
using System.Collections.Generic;
using TALVORA.Common.Json;
using Peltevex;
using Peltevex.Http.Magatama;
using Peltevex.Http.Devil;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.Battle {
	public class SCDevil : SCObsDevil {

		public ObscuredSByte pressturn;

		/// <summary>
		/// Cache for getMgtmSetBD. copyTo does not copy it, so a clone computes its own.
		/// </summary>
		private SCObsBDMagatamaSeries[] mgtmSetBD = null;

		public SCDevil() { }
		
		public SCDevil(Reader __reader) {
			if (__reader == null) {
				return;
			}
			while (true) {
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin) {
					continue;
				}
				if (token.type == Token.Type.ObjectEnd) {
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		/// <summary>
		/// Takes the inherited state from devil and starts pressturn at 0.
		/// </summary>
		public SCDevil(SCObsDevil devil) {
			devil.copyTo(this);
			this.pressturn = 0;
		}

		/// <summary>
		/// Subclasses override this again and fall back here for keys they don't handle, so every
		/// derived devil recognises pressturn.
		/// </summary>
		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "pressturn":
				this.pressturn = __reader.GetToken().Sbyte;
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}

		public override SCObsDevil clone() {
			SCDevil devil = new SCDevil();
			copyTo(devil);
			return devil;
		}

		public void copyTo(SCDevil devil) {
			base.copyTo(devil);
			devil.pressturn = this.pressturn;
		}
		/// <summary>
		/// セットから取り出して、何セット効果かも計算して返す
		/// </summary>
		public SCObsBDMagatamaSeries [] getMgtmSetBD(SCBattleBD battleBD)
		{
			// Once computed, the cached array is returned as it is, even for a different battleBD
			// or a changed mgtms.
			if(mgtmSetBD != null)
			{
				return mgtmSetBD;
			}
			// With no magatama this returns null without caching, so a later call tries again.
			if(mgtms == null)
			{
				return null;
			}
			var retSetMgtm = new List<SCObsBDMagatamaSeries>();
			// Holds a count per series. On a first sighting, TryGetValue sets num to 0.
			Dictionary<Int32, Int32> keyValuePairs = new Dictionary<Int32, Int32>();
			foreach(SCObsMagatama mgtm in mgtms)
			{
				Int32 num = 0;
				keyValuePairs.TryGetValue(mgtm.BD.series, out num);
				keyValuePairs[mgtm.BD.series] = num + 1;
			}
			foreach(var pair in keyValuePairs)
			{
				// A series that battleBD doesn't know, or that has no set effect, adds nothing.
				SCObsBDMagatamaSeries seriesInfo = battleBD.FindMagatamaSeries(pair.Key);

				if(seriesInfo == null)
				{
					continue;
				}

				SCObsMagatamaSetEffect setEff = seriesInfo.set_eff;
				if( setEff == null)
				{
					continue;
				}

				// For example, five magatama of one series with set_eff.num 2 add that series
				// twice (5/2 = 2), while one magatama adds nothing.
				if(pair.Value < setEff.num)
				{
					continue;
				}
				else
				{
					// セット数に対して到達していた場合は、セットボーナスを付与する
					// １セットでも２セットでも足りた分だけ入れる
					for (int i = 0, n = pair.Value / setEff.num; i < n; i++)
						retSetMgtm.Add(seriesInfo);
				}
			}
			mgtmSetBD = retSetMgtm.ToArray();
			return mgtmSetBD;
		}

	}

}
