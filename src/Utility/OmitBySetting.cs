/*
 * On Awake, deactivates groups of scene objects according to the graphics quality in Context. The
 * drops add up: Normal turns off mid, Low also turns off low, and Lowest also turns off lowest.
 */
using TALVORA.Common;
using Peltevex.Common;
using UnityEngine;


namespace Peltevex.Utility
{
public class OmitBySetting :
    MonoBehaviour
{
    [SerializeField]
    private GameObject[] lowest;
    [SerializeField]
    private GameObject[] low;
    [SerializeField]
    private GameObject[] mid;

    private void Omit( GameObject[] objs )
    {
	// A null array or a null element is skipped.
	if( null == objs ) return;

	foreach( GameObject obj in objs )
	{
	    if( null != obj )
	    {
		obj.SetActive( false );
	    }
	}
    }

    private void Awake()
    {
	// Without a Context instance, every object stays active.
	if( null == Context.Instance ) return;
	switch( Context.Instance.GraphicsQuality )
	{
	    // Any unlisted quality level is treated like High, so nothing is turned off.
	    default:
	    case ShaderSet.GraphicsQualityLevel.High:
		break;
	    case ShaderSet.GraphicsQualityLevel.Normal:
		Omit( this.mid );
		break;
	    case ShaderSet.GraphicsQualityLevel.Low:
		Omit( this.mid );
		Omit( this.low );
		break;
	    case ShaderSet.GraphicsQualityLevel.Lowest:
		Omit( this.mid );
		Omit( this.low );
		Omit( this.lowest );
		break;
	}
    }
}
}
