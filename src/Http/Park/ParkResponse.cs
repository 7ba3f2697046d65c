/*
 * Reads the Park reply into an end time, the list of SCParkArea areas, an open_area number and an
 * in-game tutorial object. The constructor walks the top-level keys, and __parseResponse routes
 * each one to a scalar read, to a nested constructor that consumes its own object, or to the array
 * loop. All other keys go to the base Response parser.
 */
using System;
using System.Collections.Generic;
using Peltevex.Http.Map;
using Peltevex.Http.Quest;

using TALVORA.Common.Json;

namespace Peltevex.Http.Park
{
	public class ParkResponse : TALVORA.Http.Response
	{
		public long		end_time;
		public SCParkArea[]		areas;
		public int				open_area;
		public Peltevex.Http.Tutorial.SCInGameTutorial		igt;

		public ParkResponse(Reader __reader)
		{
			if (__reader == null)
			{
				return ;
			}

			for(;;)
			{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin)
				{
					continue;
				}
				else if (token.type == Token.Type.ObjectEnd)
				{
					break ;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected override void __parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
				case "end_time":
					end_time = __reader.GetToken().Long;
					break;
				case "areas":
				{
					{
						Token token = __reader.GetToken();

			// Only an ArrayBegin token assigns areas; ArrayEnd, Error or any other token leaves it
			// unchanged. An Error inside the array stops the loop but still stores the entries
			// read so far.
			switch (token.type)
			{
				case Token.Type.ArrayEnd:
				case Token.Type.Error:
					break;

				case Token.Type.ArrayBegin:
					List<SCParkArea> list = new List<SCParkArea>();

				
				for(;;)
				{
					token = __reader.GetToken();
					if (token.type == Token.Type.ArrayEnd ||
					    token.type == Token.Type.Error)
					{
						break ;
					}
					
					if (token.type == Token.Type.Null)
					{
						list.Add(null);
					}
					else
					{
						list.Add(new SCParkArea(__reader));
					}
				}
					areas = list.ToArray();
					break;
			}


					}
					break;
				}
				case "open_area":
					open_area = __reader.GetToken().Int;
					break;
				case "igt":
					// The SCInGameTutorial constructor reads the whole nested value from the
					// reader before the next key is taken.
					igt = new Peltevex.Http.Tutorial.SCInGameTutorial(__reader);
					break;
				default:
					base.__parseResponse(__key, __reader);
					break;
			}
		}

	}
}
