/*
 * Describes one gacha entry parsed from JSON: its material, category, text, start and end
 * timestamps, lock flags and a times count. The reader constructor loops over keys and dispatches
 * each to the overriding __parseResponse. That method sets the matching field and passes unknown
 * keys up to SCDataImage's parser.
 */
namespace Peltevex.Http.Gacha
{
    public class SCGacha : SCDataImage
    {
        public SCMaterial material;
        public int category;
        
        public string desc;
        public long start_ts;
        public long end_ts;
        public string how_to_get;
        public bool is_lock;
        public bool is_lock_one;
        public bool is_lock_multi;
        public bool is_times;
        public int times;

        public SCGacha() {}
        
        /// <summary>
        /// The ObjectBegin skip lets this constructor start either at the opening brace or, as from
        /// GachaResponse's array loop, just after it. A null reader leaves every field at its
        /// default.
        /// </summary>
        public SCGacha(TALVORA.Common.Json.Reader __reader)
        {
            if (__reader == null) return;
            while(true)
            {
                TALVORA.Common.Json.Token t = __reader.GetToken();
                if (t.type == TALVORA.Common.Json.Token.Type.ObjectBegin) continue;
                if (t.type == TALVORA.Common.Json.Token.Type.ObjectEnd) break;
                __parseResponse(t.GetString(), __reader);
            }
        }
        protected override void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader)
        {
            switch(__key)
            {
            case "material": 
                this.material = new global::Peltevex.Http.Gacha.SCMaterial(__reader); 
                break;
            case "category": 
                this.category = __reader.GetToken().Int; 
                break;
            case "desc": 
                this.desc = __reader.GetToken().String; 
                break;
            // start_ts and end_ts are read as long, so values beyond the int range are kept.
            case "start_ts": 
                this.start_ts = __reader.GetToken().Long; 
                break;
            case "end_ts": 
                this.end_ts = __reader.GetToken().Long; 
                break;
            case "how_to_get": 
                this.how_to_get = __reader.GetToken().String; 
                break;
            case "is_lock": 
                this.is_lock = __reader.GetToken().Bool; 
                break;
            case "is_lock_one": 
                this.is_lock_one = __reader.GetToken().Bool; 
                break;
            case "is_lock_multi": 
                this.is_lock_multi = __reader.GetToken().Bool; 
                break;
            case "is_times": 
                this.is_times = __reader.GetToken().Bool; 
                break;
            case "times": 
                this.times = __reader.GetToken().Int; 
                break;
            // Any unlisted key goes to SCDataImage.__parseResponse, which has to consume its value
            // for the loop to stay aligned.
            default: 
                base.__parseResponse(__key, __reader);
                break;
            }
        }
    
    }
}
