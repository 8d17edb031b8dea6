/*
 * Receives each state change, records the one before it, and forwards it to the matching
 * environment handler. Every frame, unless paused, it passes mouse-button input to the control and
 * then runs the environment's menu or game update for the current state. Pause and resume go
 * through the base node first, then the environment. The serializable structs only group scene
 * references for the inspector.
 */
using UnityEngine;

using Velsavel.Application.Entities;

namespace Velsavel.Application
{
	/// <summary>
	/// Joins the game: holds its parts, runs the state machine that hands each state to the
	/// environment, and drives the menu and the run every frame.
	/// </summary>
	public class Controller : Node
	{
		public enum State
		{
			NONE, MENU, READY, GAME, FINISH, REVIVE, LOSE, GAMEWIN, PROMOTION, STORE, MORE, WHEEL
		}

		[System.Serializable]
		public struct CameraNodes
		{
			public Node main;
			public Node parent;
		}

		[System.Serializable]
		public struct ScreenViews
		{
			public Screens.Menu menu;
			public Screens.Game game;
			public Screens.Ready ready;
			public Screens.More more;
			public Screens.Promotion promotion;
			public Screens.Finish finish;
			public Screens.Revive revive;
			public Screens.Store store;
			public Screens.Wheel wheel;
		}

		[System.Serializable]
		public struct PopupViews
		{
			[System.Serializable]
			public struct Unlock
			{
				public Popups.NewBall newBall;
			}

			[System.Serializable]
			public struct Currency
			{
				public Popups.CurrencyMission mission;
				public Popups.CurrencyPresent present;
				public Popups.Currency promotion;
			}

			public Popups.PauseMenu pause;
			public Popups.Process process;
			public Unlock unlock;
			public Currency currency;
		}

		[System.Serializable]
		public struct Controllers
		{
			public ConMission mission;
			public ConStore store;
			public ConNotifications notifications;
			public ConApplications.Applications applications;
		}

		/// <summary>
		/// Set only through ChangeState; Update reads it to choose the per-frame environment
		/// update.
		/// </summary>
		[HideInInspector]
		public State state;
		[HideInInspector]
		public State previous;

		[Header( "Controller references" )]
		public Environment environment;
		public Character character;
		public BcData counter;
		public Control control;
		public Generator generator;
		public CameraNodes cameras;
		public Camera cameraMain;
		public ScreenViews screens;
		public PopupViews popups;
		public Elements elements;
		public Controllers controllers;

		/// <summary>
		/// The daily reward comes first when it is due, else the menu.
		/// </summary>
		protected override void OnStart()
		{
			base.OnStart();
			ChangeState( screens.promotion.State() ? State.PROMOTION : State.MENU );
		}

		/// <summary>
		/// Keeps the state before in previous and hands the new state to the environment. NONE goes
		/// on to the menu.
		/// </summary>
		public virtual void ChangeState( State state )
		{
			// previous is taken before state is overwritten, and for NONE the recursive call
			// overwrites it again: from STORE, ChangeState(NONE) leaves previous as NONE and state
			// as MENU, not STORE.
			previous = this.state;
			this.state = state;

			switch( state )
			{
				// NONE is never kept as the state: it only leads back to the menu, which is how
				// the store and wheel screens close.
				case State.NONE: ChangeState( State.MENU ); break;
				case State.MENU: environment.OnMenu(); break;
				case State.READY: environment.OnReady(); break;
				case State.GAME: environment.OnGame(); break;
				case State.FINISH: environment.OnFinish(); break;
				case State.REVIVE: environment.OnRevive(); break;
				case State.LOSE: environment.OnLose(); break;
				case State.GAMEWIN: environment.OnWin(); break;
				case State.PROMOTION: environment.OnPromotion(); break;
				case State.STORE: environment.OnStore(); break;
				case State.MORE: environment.OnMore(); break;
				case State.WHEEL: environment.OnWheel(); break;
			}
		}

		protected override void Update()
		{
			base.Update();

			// While paused, neither input nor the environment updates run this frame; base.Update
			// above still runs.
			if( IsPause() )
			{
				return;
			}

			// On the frame of the press GetMouseButton is also true, so the control gets
			// OnPointerDown and then OnPointerMove in the same frame.
			if( Input.GetMouseButtonDown( 0 ) )
			{
				control.OnPointerDown();
			}
			if( Input.GetMouseButton( 0 ) )
			{
				control.OnPointerMove();
			}
			if( Input.GetMouseButtonUp( 0 ) )
			{
				control.OnPointerUp();
			}

			// Input is handed over before the environment updates, so a frame's update already
			// sees that frame's pointer. Only MENU and GAME have per-frame work; the other states
			// wait for events.
			switch( state )
			{
				case State.MENU:
					environment.UpdateMenu();
					break;
				case State.GAME:
					environment.UpdateGame();
					break;
			}
		}

		public override void Pause()
		{
			base.Pause();
			environment.OnPause();
		}

		public virtual bool IsPause()
		{
			return pause.state;
		}

		public override void Resume()
		{
			base.Resume();
			environment.OnResume();
		}

		/// <summary>
		/// Clears the track: every live element is destroyed.
		/// </summary>
		public virtual void Reset()
		{
			elements.Reset();
		}

		public virtual void ChangeGameType( BcData.GameType type )
		{
			environment.ChangeGameType( type );
		}

		public virtual Vector3 GetMousePosition()
		{
			return Input.mousePosition;
		}

		/// <summary>
		/// Sizes are in screen pixels, taken from Unity's Screen.
		/// </summary>
		public override float GetWidth()
		{
			return Screen.width;
		}

		public virtual float GetHeight()
		{
			return Screen.height;
		}
	}
}
