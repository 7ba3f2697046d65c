/*
 * Holds seven float and bool values read from one JSON object; SCBD builds one from its "ar" key.
 * Each key read by the constructor loop fills one field. Unknown keys are skipped with SkipValue,
 * and keys missing from the object leave their fields at 0 or false.
 */
namespace Peltevex.Http.Devil
{
	public class SCARScale
	{
		public float s_scl;

		public float clsn_rds;

		public float e_scl;

		public float d_scl;

		public bool is_agl;

		public float agl;

		public float y_o;


		/**
		 * Constructor
		 */
		public SCARScale() {
		}

		/**
		 * Constructor
		 * @param __reader Json.Reader
		 */
		public SCARScale (TALVORA.Common.Json.Reader __reader)
		{
			if (__reader == null)
				return;

			// ObjectBegin is passed over, so the reader may sit before or after the opening brace.
			// The loop ends at the matching ObjectEnd, which leaves the reader at the key that
			// follows in an enclosing object.
			while (true) {
				TALVORA.Common.Json.Token token = __reader.GetToken ();
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectBegin)
					continue;
				if (token.type == TALVORA.Common.Json.Token.Type.ObjectEnd)
					break;
				__parseResponse (token.GetString (), __reader);
			}
		}

		/**
		 * Parse __key Value
		 * @param __key key
		 * @param __reader Json.Reader
		 */
		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			switch (__key) {
				case "s_scl":
					this.s_scl = __reader.GetToken().Float;
					break;
				case "clsn_rds":
					this.clsn_rds = __reader.GetToken().Float;
					break;
				case "e_scl":
					this.e_scl = __reader.GetToken().Float;
					break;
				case "d_scl":
					this.d_scl = __reader.GetToken().Float;
					break;
				case "is_agl":
					this.is_agl = __reader.GetToken().Bool;
					break;
				case "agl":
					this.agl = __reader.GetToken().Float;
					break;
				case "y_o":
					this.y_o = __reader.GetToken().Float;
					break;
				// SkipValue reads past the whole value of an unknown key, so the next token read
				// is again a key.
				default:
					__reader.SkipValue();
					break;
				}
		}
	}
}
