/*
 * Builds a scene's companion objects by reflection. From the namespace and scene id it looks up
 * Control, Model and Result types and puts the Control component on a new child GameObject. It
 * creates plain Model and Result instances when those types exist and links them all through named
 * fields. On destroy it runs the subclass hook, removes the control object and saves PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace Peltevex.Common.Scene
{
    public class Base : TALVORA.Scene.Base {
        protected GameObject controlObj;

		public override void OnCreateScene(string nameSpace, string sceneId, Transform trs) {
			// For nameSpace "Game" and sceneId "Title" the lookups are Game.Title.Scene,
			// Game.Title.Control and so on; Type.GetType with such names searches only the calling
			// assembly and the core library.
			string DefaultName = nameSpace + "." + sceneId;

			string SceneName = DefaultName + ".Scene";
			string ControlName = DefaultName + ".Control";
			string ModelName = DefaultName + ".Model";
			string ResultName = DefaultName + ".Result";

			System.Type st = System.Type.GetType(SceneName);
			System.Type ctype = System.Type.GetType(ControlName);
			System.Type mtype = System.Type.GetType(ModelName);
			System.Type rtype = System.Type.GetType(ResultName);

			// Control
			GameObject obj = new GameObject();
			obj.AddComponent(ctype);
			obj.name = sceneId;
			obj.transform.parent = trs;

			object cobj = obj.GetComponent(ctype);
			object mobj = null;
			object robj = null;

			// Model
			if(mtype != null) {
				mobj = Activator.CreateInstance(mtype);
			}

			// Result
			if(rtype != null) {
				robj = Activator.CreateInstance(rtype);
			}

			SetValue(ctype, cobj, "scene_", this);
			SetValue(ctype, cobj, "model_", mobj);
			SetValue(ctype, cobj, "result_", robj);

			// Scene
			SetValue(st, this, "control_", cobj);
			SetValue(st, this, "model_", mobj);
			SetValue(st, this, "result_", robj);

			this.controlObj = obj;
		}

		public override void OnDestroyScene() {
            OnOverrideDestroyScene();

			if (controlObj != null) {
				UnityEngine.Object.Destroy (controlObj);
			}

            PlayerPrefs.Save();
		}

        public override void ReceiveArgumentNothing(string prevSceneId) {
        }

		/// <summary>
		/// A missing field or a null target is skipped silently; objType itself must not be null.
		/// </summary>
		protected void SetValue(System.Type objType, object obj, string fieldName, object value) {
			BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo fieldInfo = objType.GetField (fieldName, Flags);
			if (fieldInfo != null && obj != null) {
				fieldInfo.SetValue (obj, value);
			}
		}

		protected void ChangeBackOrPrevScene(){

			if (TALVORA.Scene.Manager.IsBackScene) {
				Peltevex.Sys.Scene.Manager.Back(null, null);
			} else if (!string.IsNullOrEmpty(prevSceneId.name)) {
				Peltevex.Sys.Scene.Manager.Change(
					prevSceneId.name,
					Peltevex.Sys.Scene.Attribute.NoReturn,
					null
				);
			}
		}

        protected virtual void OnOverrideDestroyScene() { }
		protected virtual void ReceiveArgument(string prevSceneId, object arg) { }

		protected virtual void ReceiveResult(string prevSceneId, string resultSceneId, object res) { }
    }
}
