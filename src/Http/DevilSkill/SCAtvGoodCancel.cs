/*
 * Holds eight flags read into SCActive.good_cancel, and SCActive.IsGoodCancel returns true when
 * any of them is set. The reader constructor walks one JSON object and __parseResponse reads each
 * recognized key with the Bool accessor, so a missing key leaves its flag false.
 */
using System;
using TALVORA.Common.Json;

namespace Peltevex.Http.DevilSkill
{
    public class SCAtvGoodCancel
    {
        /// <summary>
        /// チャージ・物理
        /// </summary>
        public bool charge_phy;
        /// <summary>
        /// チャージ・魔法
        /// </summary>
        public bool charge_mag;
        /// <summary>
        /// 必中
        /// </summary>
        public bool force_cri;
        /// <summary>
        /// 反射・物理
        /// </summary>
        public bool repel_phy;
        /// <summary>
        /// 反射・魔法
        /// </summary>
        public bool repel_mag;
        /// <summary>
        /// 結界
        /// </summary>
        public bool barrier;
        /// <summary>
        /// リジェネ
        /// </summary>
        public bool redia;
        /// <summary>
        /// 凌ぎ
        /// </summary>
        public bool avoid_death;

        public SCAtvGoodCancel()
        {
        }

        public SCAtvGoodCancel( Reader __reader )
        {
            if ( __reader == null )
                return;
            // Skipping opening braces lets the constructor start from the brace or from the first
            // key. The closing brace ends the object.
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
                // Each case reads exactly one token, the value that follows the key.
                this.charge_phy = __reader.GetToken().Bool;
                break;
            case "charge_mag":
                this.charge_mag = __reader.GetToken().Bool;
                break;
            case "force_cri":
                this.force_cri = __reader.GetToken().Bool;
                break;
            case "repel_phy":
                this.repel_phy = __reader.GetToken().Bool;
                break;
            case "repel_mag":
                this.repel_mag = __reader.GetToken().Bool;
                break;
            case "barrier":
                this.barrier = __reader.GetToken().Bool;
                break;
            case "redia":
                this.redia = __reader.GetToken().Bool;
                break;
            case "avoid_death":
                this.avoid_death = __reader.GetToken().Bool;
                break;
            default:
                // Unknown keys are skipped. A block with every flag false still makes good_cancel
                // non-null, but IsGoodCancel then returns false.
                __reader.SkipValue();
				break;
            }
        }
    }
}
