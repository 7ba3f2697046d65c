/*
 * Reads the JSON reply of EnhanceExec.do into money, success and two SCDevil records. The
 * constructor walks the top-level object key by key, and __parseResponse reads each key's value
 * from the same reader, leaving unknown keys to the base Response. A null reader leaves every
 * field at its default.
 */
using TALVORA.Http;
using TALVORA.Common.Json;
using Peltevex.Http.Devil;

namespace Peltevex.Http.Enhance
{
	public class EnhanceExecResponse : Response
	{
		public int money;
		public bool success;
		public Peltevex.Http.Devil.SCDevil result_devil;
		public Peltevex.Http.Devil.SCDevil devil_status;


		public EnhanceExecResponse(Reader __reader)
		{
			if(__reader == null)
			{
				return ;
			}
			while(true)
			{
				Token t = __reader.GetToken();
				if(t.type == Token.Type.ObjectBegin)
				{
					continue;
				}
				if(t.type == Token.Type.ObjectEnd)
				{
					break;
				}
				__parseResponse(t.GetString() , __reader);
			}
		}

		protected override void __parseResponse(string __key , Reader __reader)
		{
			switch(__key)
			{
				case "money" :
				{
					money = __reader.GetToken().Int;
					break;
				}
				case "success" :
				{
					success = __reader.GetToken().Bool;
					break;
				}
				case "result_devil" :
				{
					// SCDevil reads the nested object from the shared reader, so the constructor
					// loop resumes at the next key.
					result_devil = new Peltevex.Http.Devil.SCDevil(__reader);
					break;
				}
				case "devil_status" :
				{
					devil_status = new Peltevex.Http.Devil.SCDevil(__reader);
					break;
				}
				default :
				{
					base.__parseResponse(__key , __reader);
					break;
				}
			}
		}



	}
}
