/*
 * On enable, builds one LightmapData per light texture, pairing the dir texture with the same
 * index when dir has one, and installs these lightmaps and any probes globally; on disable both
 * global settings are cleared.
 */
using UnityEngine;

namespace Peltevex.Utility
{

public class LightingData : MonoBehaviour
{
	[SerializeField]
	private Texture2D[] light;

	[SerializeField]
	private Texture2D[] dir;

	[SerializeField]
	private LightProbes probes;

	public void OnEnable()
	{
		if (null != light)
		{
			var maps = new LightmapData[light.Length];
			for (var i = 0; i < maps.Length; i++)
			{
				var map = new LightmapData();

				map.lightmapColor = light[i];
				if (i < dir.Length)
				{
					map.lightmapDir = dir[i];
				}
				maps[i] = map;
			}
			LightmapSettings.lightmaps = maps;
		}

		if (null != probes)
		{
			LightmapSettings.lightProbes = probes;
		}
	}
	
	public void OnDisable()
	{
		LightmapSettings.lightmaps = null;
		LightmapSettings.lightProbes = null;
	}
}

}
