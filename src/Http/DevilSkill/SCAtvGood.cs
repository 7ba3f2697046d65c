/*
 * Holds the block read into SCActive.good by key from the JSON reader. Some of its JSON keys
 * differ from SCAtvGoodCancel's related flags: force_critical, good_barrier and good_redia here,
 * against force_cri, barrier and redia there. Only this block has repel_almighty.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.DevilSkill
{
    public class SCAtvGood
    {
        /// <summary>
        /// charge_phy and charge_mag are shorts here but bools in SCAtvGoodCancel. The sbyte fields
        /// and the two bools default to 0 or false when their key is absent.
        /// </summary>
        public short charge_phy;
        public short charge_mag;
        public sbyte force_critical;
        public sbyte repel_phy;
        public sbyte repel_mag;
        public sbyte repel_almighty;
        public sbyte avoid_death;
        public bool good_barrier;
        /// <summary>
        /// リジェネ
        /// </summary>
        public bool good_redia;

        public SCAtvGood()
        {
        }

        public SCAtvGood( Reader __reader )
        {
            if ( __reader == null )
                return;
            // Opening braces are skipped, a closing brace ends the object, and every other token
            // is treated as a key.
            while ( true ) {
                Token __objread = __reader.GetToken();
                if ( __objread.type == Token.Type.ObjectBegin )
                    continue;
                else if ( __objread.type == Token.Type.ObjectEnd )
                    break;
                else
                    __parseResponse( __objread.GetString(), __reader );
            }
        }

        protected virtual void __parseResponse(string __key,Reader __reader)
        {
            switch ( __key ) {
            case "charge_phy":
                this.charge_phy = __reader.GetToken().Short;
                break;
            case "charge_mag":
                this.charge_mag = __reader.GetToken().Short;
                break;
            case "force_critical":
                this.force_critical = __reader.GetToken().Sbyte;
                break;
            case "repel_phy":
                this.repel_phy = __reader.GetToken().Sbyte;
                break;
            case "repel_mag":
                this.repel_mag = __reader.GetToken().Sbyte;
                break;
            case "repel_almighty":
                this.repel_almighty = __reader.GetToken().Sbyte;
                break;
            case "avoid_death":
                this.avoid_death = __reader.GetToken().Sbyte;
                break;
            case "good_barrier":
                this.good_barrier = __reader.GetToken().Bool;
                break;
            case "good_redia":
                this.good_redia = __reader.GetToken().Bool;
                break;
            default:
                // Values of unrecognized keys are skipped so the loop's next token is a key.
                __reader.SkipValue();
				break;
            }
        }
    }
}
