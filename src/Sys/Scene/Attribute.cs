/*
 * Provides preset scene-transition attributes. Each static property returns a new instance, so
 * callers can change the result without affecting other callers. The NoAnim presets turn off both
 * end and start animations and the wipe, and the Fade presets use a fade wipe. Every other preset
 * keeps the Random default wipe.
 */
using UnityEngine;
using System;
using Peltevex.Common;

namespace Peltevex.Sys.Scene
{
	public class Attribute : TALVORA.Scene.Attribute
	{
		public Wipe wipe = Wipe.Random;

		public static Attribute NoReturn
		{
			get {
				Attribute attr = new Attribute ();
				return attr;
			}
		}

		public static Attribute Backable
		{
			get {
				return new Attribute()	{
					backable = true,
				};
			}
		}

		public static Attribute NoReturnNoAnim
		{
			get {
				// NoReturn builds a fresh object, so changing it here cannot leak into other
				// callers.
				Attribute result = NoReturn;
				result.currentEndAnim = false;
				result.nextStartAnim = false;
				result.wipe = Wipe.None;
				return result;
			}
		}

		public static Attribute BackableNoAnim
		{
			get {
				Attribute result = Backable;
				result.currentEndAnim = false;
				result.nextStartAnim = false;
				result.wipe = Wipe.None;
				return result;
			}
		}

		public static Attribute NoReturnFade
		{
			get {
				Attribute result = NoReturn;
				result.wipe = Wipe.Fade;
				return result;
			}
		}

		public static Attribute BackableFade
		{
			get {
				Attribute result = Backable;
				result.wipe = Wipe.Fade;
				return result;
			}
		}
	}
}
