/*
 * Tracks battle tutorials: one main tutorial in tutorial_ and any number of special tutorials
 * keyed by id. A type's id comes from calling its static TutorialId method by reflection.
 * Instances are made through DoCreate, which needs in-game tutorial data from the model.
 * CreateWithCheck instead asks the server first, with input paused until the reply arrives.
 * Lookups check the main slot before the specials.
 */
using Peltevex.Common;
using Peltevex.Http.Tutorial;
using Peltevex.Game.Tutorial;
using System;
using System.Collections.Generic;
using System.Reflection;
using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.Tutorial
{
	public class Manager : BattleCommon.Singleton<Manager>
	{
		/// <summary>
		/// For this id, DoCreate skips the data lookup and initializes the tutorial with null data.
		/// </summary>
		public const int IgnoneTutorialID = -128;
		private Base tutorial_;
		private Dictionary<int, Base> specialTutorialDict_ = new Dictionary<int, Base>();

		public Manager()
		{
		}

		/// <summary>
		/// Returns null while a main tutorial exists. If no data is found, null is stored and the
		/// slot stays free.
		/// </summary>
		public T Create<T>(Control control, Model model = null) where T : Base, new()
		{
			if(tutorial_ != null) {
				return null;
			}

			var new_tutorial = DoCreate<T>(GetTutorialID<T>(), control, model);
			tutorial_ = new_tutorial;
			return new_tutorial;
		}

		/// <summary>
		/// Only one special tutorial is allowed per id, and it is stored only when creation
		/// succeeded. A null model falls back to GameManager's model inside DoCreate.
		/// </summary>
		public T CreateSpecial<T>(Control control, Model model) where T : Base, new()
		{
			var tutorialId = GetTutorialID<T>();
			Base value = null;
			if (specialTutorialDict_.TryGetValue (tutorialId, out value)) {
				return null;
			}
			var new_tutorial = DoCreate<T>(tutorialId, control, model);
			if (new_tutorial != null) {
				specialTutorialDict_.Add (tutorialId, new_tutorial);
			}
			return new_tutorial;
		}


		/// <summary>
		/// Returns true only when the server request was sent. The result arrives later through
		/// finishAction, with null when res_code is not 0. Input is resumed on either outcome.
		/// </summary>
		public bool CreateWithCheck<T>(Control control, Action<T> finishAction)where T : Base, new()
		{
			var tutorialId = GetTutorialID<T>();
			if( Context.IsInGameTutorialList(tutorialId) == false ) {
				return false;
			}
			if(tutorial_ != null) {
				return false;
			}
			if (finishAction == null) {
				return false;
			}
			GamePauseProcess(control);
			TutorialDramaConnect.InGameTutorialCheck(tutorialId, (res, res_code) =>
				{
					GameResumeProcess();
					if( res_code == 0 ) {
						var new_tutorial = new T();
						new_tutorial.Initialize(control, res.igt);
						tutorial_ = new_tutorial;
						finishAction( new_tutorial );
					} else {
						finishAction( null );
					}
				});
			return true;
		}

		/// <summary>
		/// The tutorial is initialized without data and is not stored, so IsPlaying and GetTutorial
		/// will not find it.
		/// </summary>
		public T CreateWithDebug<T>(Control control, Model model) where T : Base, new ()
		{
			if(tutorial_ != null) {
				return null;
			}

			var new_tutorial = new T ();
			new_tutorial.Initialize(control, null);
			return new_tutorial;
		}

		/// <summary>
		/// An id of -1 matches any id. Only the main slot is checked.
		/// </summary>
		public bool IsPlaying(int tutorialId = -1)
		{
			if (tutorial_ != null && tutorial_.IsPlaying ()) {
				if (tutorialId == -1 || tutorial_.ID == tutorialId) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Unlike IsPlaying, this ignores whether the main tutorial is currently playing.
		/// </summary>
		public bool IsExist(int tutorialId = -1)
		{
			if (tutorial_ != null) {
				if (tutorialId == -1 || tutorial_.ID == tutorialId) {
					return true;
				}
			}
			return false;
		}

		public bool IsSpecialPlaying(int tutorialId = -1)
		{
			foreach (var check in specialTutorialDict_.Values)
			{
				if (check.IsPlaying ()) {
					if (tutorialId == -1 || check.ID == tutorialId) {
						return true;
					}
				}
			}
			return false;
		}

		public T GetPlayingTutorial<T>() where T : Base, new()
		{
			var playingTutorial = GetPlayingTutorial (GetTutorialID<T>());
			if (playingTutorial == null) {
				return null;
			}
			// The cast yields null if the tutorial found under this id is not of type T.
			var specialTutorial = playingTutorial as T;
			return specialTutorial;
		}

		public Base GetPlayingTutorial(int tutorialId)
		{
			var playingTutorial = GetTutorial (tutorialId);
			if (playingTutorial != null && playingTutorial.IsPlaying()) {
				return playingTutorial;
			}
			return null;
		}

		/// <summary>
		/// The main tutorial wins. After it, the first playing special in dictionary enumeration
		/// order is returned.
		/// </summary>
		public Base GetPlayingTutorial()
		{
			if(tutorial_ != null && tutorial_.IsPlaying()) {
				return tutorial_;
			}
			foreach(var tutorialValue in specialTutorialDict_.Values) {
				if (tutorialValue.IsPlaying ()) {										
					return tutorialValue;
				}
			}

			return null;
		}

		public T GetTutorial<T>() where T : Base, new()
		{
			var tutorial = GetTutorial (GetTutorialID<T> ());
			if (tutorial == null) {
				return null;
			}
			var resultTutorial = tutorial as T;
			return resultTutorial;
		}

		public Base GetTutorial(int tutorialId)
		{
			if (tutorial_ != null && tutorial_.ID == tutorialId) {
				return tutorial_;
			}
			foreach(var tutorialValue in specialTutorialDict_.Values) {
				if (tutorialValue.ID == tutorialId) {
					return tutorialValue;
				}
			}

			return null;
		}

		/// <summary>
		/// The main tutorial and a special one with the same id are both finalized. The break is
		/// needed because removing from the dictionary ends its enumeration.
		/// </summary>
		public void DeleteInstance(int tutorialId)
		{
			if (tutorial_ != null && tutorial_.ID == tutorialId) {
				tutorial_.Finalyze ();
				tutorial_ = null;
			}
			foreach(var tutorialValue in specialTutorialDict_.Values) {
				if (tutorialValue.ID == tutorialId) {
					tutorialValue.Finalyze ();
					specialTutorialDict_.Remove(tutorialValue.ID);
					break;
				}
			}
		}

		public void OnSceneBack() 
		{
			if (tutorial_ != null) {
				tutorial_.OnSceneBack ();
			}
			foreach (var tutorialValue in specialTutorialDict_) {
				tutorialValue.Value.OnSceneBack ();
			}
		}

		/// <summary>
		/// Checks for tutorial data in the model, not for a live instance, unlike IsExist(int).
		/// </summary>
		public bool IsExist<T>() where T : Base
		{
			var model = GameManager.Instance.Model;
			var tutorial_id = GetTutorialID<T>();
			var igt = model.FindIngameTutorialData (tutorial_id);
			if (igt == null) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// T must expose a public static parameterless TutorialId returning int. Without one,
		/// method is null and Invoke throws.
		/// </summary>
		private int GetTutorialID<T>() where T : Base
		{
			var type = typeof(T);
			var method = type.GetMethod("TutorialId");
			int tutorialId = (int)method.Invoke(null, null);
			return tutorialId;
		}

		private T DoCreate<T>(int tutorialId, Control control, Model model) where T : Base, new ()
		{
			if (tutorialId == IgnoneTutorialID) {
				var new_tutorial = new T ();
				new_tutorial.Initialize(control, null);
				return new_tutorial;
			}

			if (model == null) {
				model = GameManager.Instance.Model;
			}

			var igt = model.FindIngameTutorialData (tutorialId);
			if (igt == null) {
				return null;
			}
			var reuslt_tutorial = new T();
			reuslt_tutorial.Initialize(control, igt);
			return reuslt_tutorial;
		}

		/// <summary>
		/// Calls the control's DramPlayProcess, disables the sub buttons and turns the front touch
		/// handler on. GameResumeProcess reverses the last two steps, and also clears the handler.
		/// </summary>
		public static void GamePauseProcess(Control control)
		{
			//ポーズ処理はここに
			control.DramPlayProcess();
			var gameManager = GameManager.Instance;
			// ボタンを興味無しにすれば収まる気がする
			gameManager.IsEnableSubButton = false;
			EventManager.SafeTrigger(new EventFrontTouchHandler() { isActive = true });
		}

		public static void GameResumeProcess()
		{
			var gameManager = GameManager.Instance;
			// ボタンを興味無しにすれば収まる気がする
			gameManager.IsEnableSubButton = true;
			EventManager.SafeTrigger(new EventFrontTouchHandler() { isActive = false, isClear = true });
		}
	}
}
