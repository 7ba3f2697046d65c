/*
 * Reads the reply of common/GetUrl.do into plain public fields. The constructor walks one flat
 * JSON object token by token and hands each key to __parseResponse. That method then reads the
 * following token as the value for the matching field. Fields stay at their defaults until the
 * constructor has run with a non-null reader.
 */
namespace Peltevex.Http
{
	/// <summary>
	/// Reply of common/GetUrl.do: the addresses of the other servers and the asset bundle
	/// catalogue. A key missing from the reply leaves its field null (0 for the flag).
	/// </summary>
	public class GetUrlResponse : TALVORA.Http.Response
	{
		public string server_id;
		public string ds;
		public string base_data_url;
		public string chat_url;
		public string asset_bundle_url;
		public string asset_bundle_version;
		public string web_url;
		public string store_url;
		public string gdpr_url;
		public string gdpr_ver;
		public string sv_revision;
		public string sv_branch;
		public int is_need_version_up;

		public GetUrlResponse(TALVORA.Common.Json.Reader __reader)
		{
			// A null reader leaves every field at its default value.
			if (__reader == null) return;
			while (true) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				// The opening brace is skipped and the first closing brace ends the loop; every
				// other token is taken as a key.
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
				else if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch(__key) {
				case "server_id": server_id = __reader.GetToken().String; break;
				case "ds": ds = __reader.GetToken().String; break;
				case "base_data_url": base_data_url = __reader.GetToken().String; break;
				case "chat_url": chat_url = __reader.GetToken().String; break;
				case "asset_bundle_url": asset_bundle_url = __reader.GetToken().String; break;
				case "asset_bundle_version": asset_bundle_version = __reader.GetToken().String; break;
				case "web_url": web_url = __reader.GetToken().String; break;
				case "store_url": store_url = __reader.GetToken().String; break;
				case "gdpr_url": gdpr_url = __reader.GetToken().String; break;
				case "gdpr_ver": gdpr_ver = __reader.GetToken().String; break;
				case "sv_revision": sv_revision = __reader.GetToken().String; break;
				case "sv_branch": sv_branch = __reader.GetToken().String; break;
				case "is_need_version_up": is_need_version_up = __reader.GetToken().Int; break;
				// Unknown keys go to the base Response parser. The loop above then reads the next
				// token as a key, so the value has to have been consumed by then.
				default: base.__parseResponse(__key, __reader); break;
			}
		}
	}
}
