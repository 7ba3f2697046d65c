/*
 * Serializable pairing of a sprite and material with a scale defaulting to one.
 */
using System;
using System.Runtime.CompilerServices;
#pragma warning disable 1591
using UnityEngine;
using UnityEngine.UI;

namespace TALVORA.uGUI
{
	[Serializable]
	public class Icon
	{
		public Sprite sprite;
		public Material material;
		public float scale = 1f;
	}
}
