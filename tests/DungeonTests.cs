using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	// What the dungeon, special dungeon, park and PvP tests share: the art a prefab would hold, and taps on parts that are not buttons.
	static class Art
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static T Prefab<T>(string path) where T : Component
		{
			return ((GameObject)Resources.Load(path)).GetComponent<T>();
		}

		static FieldInfo Info(object o, string field)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, Any);
				if (f != null) return f;
			}
			throw new ArgumentException(field);
		}

		public static T Field<T>(object o, string field)
		{
			return (T)Info(o, field).GetValue(o);
		}

		public static void Set(object o, string field, object value)
		{
			Info(o, field).SetValue(o, value);
		}

		// n blank parts for an array a prefab holds (slots, models, entries of parts).
		public static void Slots(Component c, string field, int n)
		{
			var f = Info(c, field);
			var type = f.FieldType.GetElementType();
			var slots = Array.CreateInstance(type, n);
			for (int i = 0; i < n; i++) slots.SetValue(Part(type, field + i, c.transform), i);
			f.SetValue(c, slots);
		}

		static object Part(Type type, string name, Transform parent)
		{
			if (typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				var g = new GameObject(name);
				g.transform.SetParent(parent);
				return type == typeof(GameObject) ? g : type == typeof(Transform) ? g.transform : (object)g.AddComponent(type);
			}
			var entry = Activator.CreateInstance(type, true);
			foreach (var f in type.GetFields(Any))
				if (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(entry, Part(f.FieldType, f.Name, parent));
			return entry;
		}

		// A tap on the first press area (a devil or summoner slot, an item) of a view.
		public static void Tap(Component view)
		{
			Click(view.GetComponentInChildren<Peltevex.Common.UI.LongPressEvent>(true).gameObject);
		}

		public static void Click(GameObject target)
		{
			ExecuteEvents.Execute(target, null, ExecuteEvents.pointerClickHandler);
		}

		// Presses the last active button of the view of that type that shows the text (any, when null).
		public static void Press<T>(string text) where T : Component
		{
			var view = UnityEngine.Object.FindObjectsOfType<T>().First(v => text == null || Booted.Texts(v).Contains(text));
			Click(view.GetComponentsInChildren<UnityEngine.UI.Button>().Last().gameObject);
		}

		// Selects tab i of the tab bar of that name.
		public static void Toggle(string tabs, int i)
		{
			var bar = UnityEngine.Object.FindObjectsOfType<Peltevex.Common.UI.Tab>().First(t => t.name == tabs);
			Click(bar.GetComponentsInChildren<UnityEngine.UI.Toggle>(true)[i].gameObject);
		}

		// Runs to that scene and on until it has control.
		public static void To(Booted game, string sceneId)
		{
			Assert.True(game.RunTo(sceneId, 900));
			Engine.Run(30);
		}

		// The scene the Load scene is asked to go on to, once a change to Load is requested.
		public static Func<string> LoadRequested()
		{
			string next = null;
			Peltevex.Sys.Scene.Manager.onChange += (id, attr) =>
			{
				if (id == "Load" && next == null) next = ((Peltevex.Scenes.Load.Argument)attr.arg).sceneId;
			};
			return () => next;
		}
	}
}
