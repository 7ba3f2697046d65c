/*
 * Requests the tutorial facility data without sending any form fields, and parses the facility
 * list and resource values returned. Create runs Setting, which configures the "sim" endpoint, the
 * account key, a timeout of 5 and GET, and registers the request with the manager. Parse builds a
 * TutorialFacilityResponse and copies its res_code and msg onto the request.
 */
using System.Collections.Generic;
using Json = TALVORA.Common.Json;

namespace Peltevex
{
	namespace Http
	{
		namespace Tutorial
		{
			public class TutorialFacilityRequest : TALVORA.Http.Request
			{
			private TutorialFacilityRequest()
			{
				Setting();
			}

			private void Setting()
			{
				Url = "TutorialFacility.do";
				Server = TALVORA.Http.Manager.ServerRoot["sim"];
				UserAgent = TALVORA.Http.Manager.UserAgent["sim"];
				EncryptKey = TALVORA.Http.Manager.AccountEncryptKey;
				TimeoutTime = 5;
				IsPostMethod = false;
				TALVORA.Http.Manager.Add(this);
			}

			public static TutorialFacilityRequest Create()
			{
				return new TutorialFacilityRequest();
			}

			protected override void SetupField(TALVORA.Http.Connection __hc)
			{
			}

			protected override TALVORA.Http.Response Parse(string __text)
			{
				Json.Reader __reader = new Json.Reader(__text);
				TutorialFacilityResponse __res = new TutorialFacilityResponse(__reader);
				ResCode = __res.res_code;
				ErrMsg = __res.msg;
				return __res;
			}
			}

			public class TutorialFacilityResponse : TALVORA.Http.Response
			{
				public Http.Facility.SCFacility[] facs;
				public Http.User.SCResource resource;

			public TutorialFacilityResponse(Json.Reader __reader)
			{
				// A null reader leaves facs and resource null.
				if(__reader == null) return;
				while(true)
				{
					Json.Token __jtk = __reader.GetToken();
					if(__jtk.type == Json.Token.Type.ObjectBegin) continue;
					if(__jtk.type == Json.Token.Type.ObjectEnd) break;
					__parseResponse(__jtk.GetString(), __reader);
				}
			}
			protected override void __parseResponse(string __key, Json.Reader __reader)
			{
				switch (__key)
				{
					case "facs":
					{
						Json.Token __jtkarr__ = __reader.GetToken();
						// facs stays null when the first token is ArrayEnd, the unset type, or
						// anything other than ArrayBegin. An empty [] gives a zero-length array,
						// and null elements are kept as null.
						if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
						if(__jtkarr__.type == default(Json.Token.Type)) break;
						if (__jtkarr__.type == Json.Token.Type.ArrayBegin)
						{
							List<Http.Facility.SCFacility> __list = new List<Http.Facility.SCFacility>();
							while(true)
							{
								__jtkarr__ = __reader.GetToken();
								if (__jtkarr__.type == Json.Token.Type.ArrayEnd) break;
								if(__jtkarr__.type == default(Json.Token.Type)) break;
								if (__jtkarr__.type == Json.Token.Type.Null)
								{
									__list.Add(null);
									continue;
								}
								// The element constructor starts after the opening token read here
								// and reads the facility object from the same reader.
								__list.Add(new Http.Facility.SCFacility(__reader));
							}
							facs = __list.ToArray();
						}
						break;
					}
					case "resource":
						resource = new Http.User.SCResource(__reader);
						break;
					default:
						// Other keys go to the base Response parser.
						base.__parseResponse(__key, __reader);
						break;
				}
			}
			}
		}
	}
}
