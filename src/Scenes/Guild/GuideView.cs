/***********************************************************
 * MVC:V / Find
 ***********************************************************/
#region Head
using System;

using TALVORA.Http;
using TALVORA.uGUI;

using Peltevex.Utility;

using Object	= UnityEngine.Object;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#endregion



namespace Peltevex.Scenes.Guild
{
	using Manager = TALVORA.uGUI.Manager;
	/// <summary>
	/// Guide screen for players outside a guild. Three buttons each forward to a public Action that
	/// the controller assigns or clears.
	/// </summary>
	public class GuideView : Peltevex.Utility.MVC.View
	{
		#region Public

		public Action	onSearch;
		public Action	onCreate;
		public Action	onJoins;

		#endregion

		#region Cache

		[SerializeField]	private Button			btnSearch;
		[SerializeField]	private Button			btnCreate;
		[SerializeField]	private Button			btnJoins;
		[SerializeField]	private Animator		anim;

		#endregion

		public static GuideView Create()
		{
			// Loaded from the guild guide prefab into the "guild" group, after which Setup wires
			// the buttons once.
			var		view		= Manager.Create<GuideView>( "Prefabs/Guild/guild_guide_ui", null, "guild" );
			view.Setup();

			return view;
		}

		private void Setup()
		{
			// タップイベント
			btnSearch.onClick.AddListener(()=>{
				if( onSearch != null ) {
					onSearch();
				}
			});

			btnCreate.onClick.AddListener(()=>{
				if( onCreate != null ) {
					onCreate();
				}
			});

			btnJoins.onClick.AddListener(()=>{
				if( onJoins != null ) {
					onJoins();
				}
			});

			// 演出
			anim.SetTrigger( "entry" );
		}
	}
}
