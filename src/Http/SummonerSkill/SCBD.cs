/*
 * Describes a summoner skill read from JSON on top of SCData. It holds two description strings, an
 * int type, two float parameters, three condition timing ints, skill_id, an sbyte disp_type and
 * icon_type. The constructor loop passes each key to __parseResponse, which tests the keys in a
 * nested if chain and hands unmatched or null keys to the SCData handler. SCObsBD reads the same
 * keys, except icon_type, into obscured types.
 */
using System.Collections.Generic;
using TALVORA.Common.Json;
using TALVORA.Common;
using Peltevex.Http;

namespace Peltevex.Http.SummonerSkill
{
    public class SCBD : SCData
    {
		public string desc;

		public string desc_s;

		public int type;

		public float param1;

		public float param2;

		public int cond_timing_type;

		public int cond_timing_target;

		public int cond_timing_conditions;

		public int skill_id;

		public sbyte disp_type;

		public int icon_type;

		private static System.Collections.Generic.Dictionary<string, int> keyIndex;
        public SCBD()
        {
        }

        /// <summary>
        /// A null reader returns at once and leaves every field at its default.
        /// </summary>
        public SCBD(TALVORA.Common.Json.Reader __reader)
		{
			if(__reader == null) {
				return;
			}
			for (;;) {
				Token __token__ = __reader.GetToken();
				if (__token__.type == Token.Type.ObjectBegin) {
                }
                else
                {
                    if (__token__.type == Token.Type.ObjectEnd) {
						break;
					}
					this.__parseResponse(__token__.GetString(), __reader);
                }
			}
		}
		/// <summary>
		/// Each branch consumes exactly one value token for its key. Field order in the JSON does
		/// not matter, and a key that appears twice keeps the last value.
		/// </summary>
		protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
		{
			if(__key != null)
			{
				if(__key == "desc")
				{
					this.desc = __reader.GetToken().String;
				}
				else
				{
					if(__key == "desc_s")
					{
						this.desc_s = __reader.GetToken().String;
					}
					else
					{
						if(__key == "type")
						{
							this.type = __reader.GetToken().Int;
						}
						else
						{
							if(__key == "param1")
							{
								// param1 and param2 are read with Float, unlike the other numeric
								// fields.
								this.param1 = __reader.GetToken().Float;
							}
							else
							{
								if(__key == "param2")
								{
									this.param2 = __reader.GetToken().Float;
								}
								else
								{
									if(__key == "cond_timing_type")
									{
										this.cond_timing_type = __reader.GetToken().Int;
									}
									else
									{
										if(__key == "cond_timing_target")
										{
											this.cond_timing_target = __reader.GetToken().Int;
										}
										else
										{
											if(__key == "cond_timing_conditions")
											{
												this.cond_timing_conditions = __reader.GetToken().Int;
											}
											else
											{
												if(__key == "skill_id")
												{
													this.skill_id = __reader.GetToken().Int;
												}
												else
												{
													if(__key == "disp_type")
													{
														this.disp_type = __reader.GetToken().Sbyte;
													}
													else
													{
														if(__key == "icon_type")
														{
															this.icon_type = __reader.GetToken().Int;
														}
														else
														{
															base.__parseResponse(__key, __reader);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			else
			{
				// A null key is passed to the SCData handler too, rather than skipped here.
				base.__parseResponse(__key, __reader);
			}
		}
	}
}
