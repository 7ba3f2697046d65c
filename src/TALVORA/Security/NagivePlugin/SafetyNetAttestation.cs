/*
 * Lazily creates one Android Java plugin object and forwards attestation calls to it: starting an
 * attestation with a key and nonce, and reading back its result.
 */
using UnityEngine;

namespace TALVORA.Security.NagivePlugin
{

	public class SafetyNetAttestation
	{
	    private static AndroidJavaObject androidPlugin_ = null;

	    private static AndroidJavaObject m_AndroidPlugin {
	        get {
				if (androidPlugin_ == null)
				{
					androidPlugin_ = new AndroidJavaObject("com.dorbetor.sgn.talvora.security.SafetyNetSecurity");
				}
				return androidPlugin_;
	        }
	    }


        public static void startAttestation(string _key, string _nonce) 
        {
			// A null nonce skips the call entirely.
			if (_nonce == null){
				return;
			}

            m_AndroidPlugin.Call("startAttestation", _key, _nonce);
		}


		public static string getAttestationResult()
		{
			jws_ = m_AndroidPlugin.Call<string>("getAttestationResult");

			return jws_;
		}

		private static string jws_ = null;
		/// <summary>
		/// getAttestationResult always overwrites the cache, so this only asks the plugin while the
		/// cached value is still null.
		/// </summary>
		public static string getJws(){
			if(jws_ == null){
				jws_ = getAttestationResult();
			}
			return jws_;
		}

	}
}
