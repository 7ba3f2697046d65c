/*
 * Builds and registers the Park.do GET request, which sends no fields, and parses its reply into a
 * ParkResponse, copying res_code and msg onto the request.
 */
namespace Peltevex.Http.Park
{
	public class ParkRequest : TALVORA.Http.Request
	{
		private	ParkRequest() { Setting(); }

		private void Setting()
		{
			Url				= "Park.do";
			Server			= TALVORA.Http.Manager.ServerRoot["sim"];
			UserAgent		= TALVORA.Http.Manager.UserAgent["sim"];
			EncryptKey		= TALVORA.Http.Manager.AccountEncryptKey;
			TimeoutTime		= 5f;
			IsPostMethod	= false;

			TALVORA.Http.Manager.Add(this);
		}

#region Static Method
		/// <summary>
		/// Construction registers the request, so each Create call adds one more request to
		/// TALVORA.Http.Manager.
		/// </summary>
		public	static ParkRequest	Create()							{ return new ParkRequest(			); }
#endregion Static Method

		protected override void SetupField(TALVORA.Http.Connection __hc)
		{
		}

		protected override TALVORA.Http.Response Parse(string __text)
		{
			TALVORA.Common.Json.Reader	r = new TALVORA.Common.Json.Reader( __text );
			ParkResponse				t = new ParkResponse( r );
			base.ResCode = ( t.res_code );
			base.ErrMsg = ( t.msg );
			return t;
		}
	}
}
