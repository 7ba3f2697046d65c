/*
 * Argument carries the ranked use list and an optional scene attribute into the scene. Scene hands
 * the list to Model.Initialize and the attribute to Result. Model keeps the array reference as
 * given, null included, and exposes it read-only through UseDevils, which Control passes to
 * View.Create.
 */
using System;

using Peltevex.Http.Quest;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilUseRanking
		{
			public class Argument
			{
				public SCUseDevil[] useDevils;
				public Sys.Scene.Attribute attr;

				public Argument(SCUseDevil[] useDevils, Sys.Scene.Attribute attr = null)
				{
					this.useDevils = useDevils;
					this.attr = attr;
				}
			}

			public class Model
			{
				private SCUseDevil[] useDevils;
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				public SCUseDevil[] UseDevils
				{
					get
					{
						return useDevils;
					}
				}

				public void Initialize(SCUseDevil[] useDevils)
				{
					this.useDevils = useDevils;
				}
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
			}
		}
	}
}
