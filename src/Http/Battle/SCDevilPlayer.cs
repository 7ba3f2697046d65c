/*
 * Player-side SCDevil that adds an is_friend flag. Parsing, clone and copyTo each handle that flag
 * and hand everything else to SCDevil.
 */
using System;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;

namespace Peltevex.Http.Battle {
	public class SCDevilPlayer : SCDevil {

		public bool is_friend;

		public SCDevilPlayer() { }
		
		public SCDevilPlayer(Reader __reader) {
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

		protected override void __parseResponse(string __key, Reader __reader) {
			switch (__key) {
			case "is_friend":
				this.is_friend = __reader.GetToken().Bool;
				break;
			default:
				base.__parseResponse(__key, __reader);
				break;
			}
		}

		/// <summary>
		/// Creating an SCDevilPlayer keeps the clone's runtime type, so is_friend survives cloning.
		/// </summary>
		public override SCObsDevil clone() {
			SCDevilPlayer devil = new SCDevilPlayer();
			copyTo(devil);
			return devil;
		}

		public void copyTo(SCDevilPlayer devil) {
			// The SCDevil copy runs first and brings over pressturn and the base fields.
			base.copyTo(devil);
			devil.is_friend = this.is_friend;
		}

	}

}
