/*
 * Holds thirty string constants, _001 through _030. Each one's value is its own name without the
 * underscore, as a zero-padded three-digit string. Because they are const, they are inlined where
 * used and can serve as switch case labels.
 */
using UnityEngine;

namespace Peltevex.Game.Drama
{
	public class Suffix
	{
        /// <summary>
        /// The names start with an underscore because a C# identifier cannot begin with a digit.
        /// </summary>
        public const string _001 = "001";
        public const string _002 = "002";
        public const string _003 = "003";
        public const string _004 = "004";
        public const string _005 = "005";
        public const string _006 = "006";
        public const string _007 = "007";
        public const string _008 = "008";
        public const string _009 = "009";
        public const string _010 = "010";
        public const string _011 = "011";
        public const string _012 = "012";
        public const string _013 = "013";
        public const string _014 = "014";
        public const string _015 = "015";
        public const string _016 = "016";
        public const string _017 = "017";
        public const string _018 = "018";
        public const string _019 = "019";
        public const string _020 = "020";
        public const string _021 = "021";
        public const string _022 = "022";
        public const string _023 = "023";
        public const string _024 = "024";
        public const string _025 = "025";
        public const string _026 = "026";
        public const string _027 = "027";
        public const string _028 = "028";
        public const string _029 = "029";
        public const string _030 = "030";
	}
}
