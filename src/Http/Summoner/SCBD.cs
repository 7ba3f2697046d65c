/*
 * Adds a description, hn, level caps and an img_sp string to SCDataImage, reading them from a JSON
 * object and handing other keys to the base handler. HN passes hn through
 * TALVORA.Text.Manager.Process, and IsPlayer tests the inherited id.
 */
using TALVORA.Common.Json;
using TALVORA.Common;
using Peltevex.Http;

namespace Peltevex.Http.Summoner
{
    public class SCBD : SCDataImage
    {
		public string desc;

		public string hn;

		public int max_lv;

		public int awaken_max_lv;

		public string img_sp;

        public SCBD()
        {
        }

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
    /// Computed on every read; the raw hn field is left unchanged.
    /// </summary>
    public string HN
    {
        get
        {
            return TALVORA.Text.Manager.Process(this.hn);
        }
    }

		/// <summary>
		/// True only for id 1 or 2; id 3, or an unparsed 0, gives false.
		/// </summary>
		public bool IsPlayer()
		{
			return this.id == 1 || this.id == 2;
		}

		/// <summary>
		/// Keys are compared in order through a nested if chain, and each match reads exactly one
		/// token as the value.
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
					if(__key == "hn")
					{
						this.hn = __reader.GetToken().String;
					}
					else
					{
						if(__key == "max_lv")
						{
							this.max_lv = __reader.GetToken().Int;
						}
						else
						{
							if(__key == "awaken_max_lv")
							{
								this.awaken_max_lv = __reader.GetToken().Int;
							}
							else
							{
								if(__key == "img_sp")
								{
									this.img_sp = __reader.GetToken().String;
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
			else
			{
				base.__parseResponse(__key, __reader);
			}
		}
	}
}
