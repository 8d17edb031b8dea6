/*
 * Drives the game's state changes. Each On… handler informs the controller's character, generator,
 * control, counter and mission parts and opens the matching screen or popup, often inside an ad
 * callback. Reset advances colorIndex, which picks the palette row that GetColor and
 * GetBackgroundColor read. OnLose and OnWin wait 0.1 seconds and for the game screen to hide
 * before choosing the next state.
 */
using DG.Tweening;

using Velsavel.Application.Entities;

namespace Velsavel.Application
{
	public class Environment : Entity
	{
		[UnityEngine.Header( "Environment references" )]
		public Node background;
		public Node foreground;
		public Node control;
		public Node parent;

		[UnityEngine.Header( "Environment audio references" )]
		public Audio audio;

		[UnityEngine.Header( "Environment settings" )]
		public Scheme schemeBackground;
		public Scheme schemeElements;
		public Index index;

		/// <summary>
		/// Selects the row in the six colour arrays below. Reset keeps it in 0..6 by wrapping after
		/// the seventh entry.
		/// </summary>
		public int colorIndex;
		public UIColorController uiColorController;
		public int musicIndex;

		[System.Serializable]
		public struct Audio
		{
			public UnityEngine.AudioSource menu;
		}

		[System.Serializable]
		public struct Scheme
		{
			public float hue;
			public float saturation;
			public float value;
		}

		public struct Index
		{
			public int selectBall;
			public int selectPlate;

			public int ball;
			public int plate;
		}

		/// <summary>
		/// Background palette as hue, saturation and value per colour index, read by
		/// GetBackgroundColor. Each array has one entry for each index 0..6.
		/// </summary>
		private float[] colorBHs = new float[] { 0f, 0.06666667f, 0.31666666f, 0.12777779f, 0.71944445f, 0, 0.51944447f };
		private float[] colorBSs = new float[] { 0f, 0.02f, 0.3f, 0.46f, 0.3f, 0.3f, 0.3f };
		private float[] colorBVs = new float[] { 0.49f, 0.85f, 0.69f, 0.58f, 0.69f, 0.69f, 0.69f };

		/// <summary>
		/// Foreground palette in the same layout, read by GetColor.
		/// </summary>
		private float[] colorFHs = new float[] { 0.625f, 0.29166666f, 0.31944445f, 0.06666667f, 0.675f, 0.9611111f, 0.5638889f };
		private float[] colorFSs = new float[] { 0.14f, 0.41f, 0.21f, 0.57f, 0.28f, 0.46f, 0.28f };
		private float[] colorFVs = new float[] { 0.37f, 0.75f, 0.35f, 0.55f, 0.51f, 0.47f, 0.51f };

		public virtual void OnMenu()
		{
			ChangeBgm();
			UpdateIndexes();

			// The camera's tweens are stopped before it is placed. OnReady below repeats the index
			// refresh, the field of view and the placement.
			SetPosition( parent, 0, 0, 0 );
			SetPosition( controller.cameras.parent, 0, 0, 0 );

			controller.cameras.main.StopTweens( false );
			SetPosition( controller.cameras.main, 0, 9, -2 );

			// Reset runs only when coming from these states (NONE: the launch, or a screen closed
			// back to the menu); from any other state the current track and colours are kept.
			switch( controller.previous )
			{
				case Controller.State.NONE:
				case Controller.State.GAME:
				case Controller.State.FINISH:
				case Controller.State.MENU:
				case Controller.State.PROMOTION:
					Reset();
					break;
			}

			controller.screens.menu.Show( null );

			AdsManager.Instance.HideBanner();
			AdsManager.Instance.HasRemoveAd();
			controller.character.OnMenu();
			controller.controllers.mission.OnMenu();
			controller.generator.OnMenu();
			controller.control.OnMenu();
			controller.counter.OnMenu();

			controller.cameraMain.fieldOfView = 70f;
			OnReady();
		}

		public virtual void OnReady()
		{
			UpdateIndexes();
			controller.cameraMain.fieldOfView = 70f;
			SetPosition( parent, 0, 0, 0 );
			SetPosition( controller.cameras.main, 0, 9, -2 );
		}

		public virtual void OnGame()
		{
			// Nothing happens while paused. Coming from the menu keeps the track and camera that
			// OnMenu prepared; from any other state they are reset here first.
			if( !controller.IsPause() )
			{
				AdsManager.Instance.UmEvent( AdsManager.START_GAME, string.Empty + controller.counter.values.level );
				if( controller.previous != Controller.State.MENU )
				{
					Reset();
					UpdateIndexes();
					controller.cameraMain.fieldOfView = 70f;
					SetPosition( parent, 0, 0, 0 );
					SetPosition( controller.cameras.parent, 0, 0, 0 );
					SetPosition( controller.cameras.main, 0, 9, -2 );
				}
				controller.screens.game.Show( () =>
				{
					AdsManager.Instance.ShowBanner();
				} );

				controller.controllers.mission.OnGame();
				controller.character.OnGame();
				controller.generator.OnGame();
				controller.counter.OnGame();
			}
		}

		public virtual void OnFinish()
		{
			controller.controllers.mission.OnFinish();
			controller.control.OnFinish();
			controller.counter.OnFinish();

			AdsManager.Instance.HideBanner();

			// GAMEWIN gets an optional interstitial, then the finish screen. GAME, LOSE and REVIVE
			// may first get the new-ball popup, then the finish screen. Other states go straight
			// to the finish screen.
			switch( controller.previous )
			{
				case Controller.State.GAMEWIN:
					if( controller.counter.values.needShowIntAd )
					{
						AdsManager.Instance.ShowInterstitial( ( state ) =>
					{
						controller.screens.finish.Show( null );
					} );
					}
					else
					{
						controller.screens.finish.Show( null );
					}
					break;
				case Controller.State.GAME:
				case Controller.State.LOSE:
				case Controller.State.REVIVE:
					// The timestamp is set before the popup shows: at Time.time 150 with a stored
					// 100, the popup appears and the next one waits until 270. Outside that window
					// the fail interstitial is requested without the needShowIntAd check.
					if( controller.counter.values.newBallNotifyTime < UnityEngine.Time.time )
					{
						controller.counter.values.newBallNotifyTime = UnityEngine.Time.time + 120;
						controller.popups.unlock.newBall.Show( Application.Misc.Item.Type.BALL, () =>
						{
							if( controller.counter.values.needShowIntAd )
							{
								AdsManager.Instance.ShowFailInterstitial( ( state ) =>
							{
								controller.screens.finish.Show( null );
							} );
							}
							else
							{
								controller.screens.finish.Show( null );
							}
						} );
					}
					else
					{
						AdsManager.Instance.ShowFailInterstitial( ( state ) =>
						{
							controller.screens.finish.Show( null );
						} );
					}
					break;
				default:
					controller.screens.finish.Show( null );
					break;
			}

		}

		public virtual void OnRevive()
		{
			controller.screens.revive.Show( () =>
			{
			} );
			controller.counter.OnRevive();
		}

		public virtual void OnStore()
		{
			controller.screens.store.Show( () =>
			{
			} );
		}

		public virtual void OnRent()
		{
		}

		public virtual void OnMore()
		{
			controller.screens.more.Show( () =>
			{
			} );
		}

		public virtual void OnWheel()
		{
			controller.screens.wheel.Show( () =>
			{
			} );
		}

		public virtual void OnPromotion()
		{
			controller.popups.process.Show( Application.Popups.Process.Type.PROMOTION, ( state ) =>
			{
				controller.screens.promotion.Show( () =>
				{
				} );
			}, string.Empty );
		}

		public virtual void OnPause()
		{
			// Camera, character and elements are frozen, then control gets one more UpdateGame.
			// The pause popup opens only when the current state is GAME.
			controller.cameras.main.Pause();
			controller.character.Pause();
			controller.elements.Pause();

			controller.control.UpdateGame();

			switch( controller.state )
			{
				case Controller.State.GAME:
					controller.popups.pause.Show( null );
					break;
			}
		}

		public virtual void OnResume()
		{
			controller.cameras.main.Resume();
			controller.character.Resume();
			controller.elements.Resume();
		}

		public virtual void OnLose()
		{
			controller.character.OnLose();
			controller.counter.OnLose();
			controller.control.OnLose();
			controller.screens.game.OnLose();

			// After a 0.1 second delay the game screen hides, and its callback picks the next
			// step.
			this.Sequence( this.Delay( 0.1 ), this.Finish( () =>
			{
				controller.screens.game.Hide( () =>
				{
					// Revive is offered only when counter.resetTime is below 3, a rewarded video
					// is ready, the score is at least 200 and the mission is not complete. A score
					// of 150 goes straight to the promotion or mission checks.
					if( controller.counter.resetTime < 3 && AdsManager.Instance.IsReadyRewardedVideo() && controller.counter.values.score.current >= 200 &&
						controller.controllers.mission.GetCurrentMission().state != Application.Misc.Mission.State.COMPLETE )
					{
						controller.ChangeState( Controller.State.REVIVE );
					}
					else if( controller.screens.promotion.State() )
					{
						controller.ChangeState( Controller.State.PROMOTION );
					}
					else
					{
						// Mission states other than NORMAL and COMPLETE leave the state unchanged
						// here.
						switch( controller.controllers.mission.GetCurrentMission().state )
						{
							case Application.Misc.Mission.State.NORMAL:
								controller.ChangeState( Controller.State.FINISH );
								break;
							case Application.Misc.Mission.State.COMPLETE:
								controller.popups.currency.mission.Show( null );
								break;
						}
					}
				} );
			} ) );
		}

		public virtual void OnWin()
		{
			// A win stops character and control through their OnLose calls, as a loss does, while
			// the counter and game screen get their win handlers.
			controller.character.OnLose();
			controller.counter.OnWin();
			controller.control.OnLose();
			controller.screens.game.OnWin();

			this.Sequence( this.Delay( 0.1 ), this.Finish( () =>
			{
				controller.screens.game.Hide( () =>
				{
					bool needNotify = false;
					// Levels 1 and 2 unlock ball 2001 + level directly, so level 1 gives 2002.
					// Levels 3 to 23 go through ShowNewBallUnlock and push newBallNotifyTime 120
					// seconds ahead, which holds back OnFinish's new-ball popup.
					if( controller.counter.values.level <= 23 )
					{
						if( controller.counter.values.level <= 2 )
						{
							needNotify = controller.controllers.store.UnLock( Application.Misc.Item.Type.BALL, 2001 + controller.counter.values.level );
						}
						else
						{
							needNotify = controller.controllers.store.ShowNewBallUnlock( 2001 + controller.counter.values.level );
							controller.counter.values.newBallNotifyTime = UnityEngine.Time.time + 120;
						}
					}
					
					controller.controllers.store.UsePlantByLv( controller.counter.values.level );
					// When an unlock notice is pending, OnWinDone is not called here.
					if( !needNotify )
					{
						OnWinDone();
					}
				} );
			} ) );
		}

		/// <summary>
		/// After a win: the completed mission's reward, whose claim goes on to the finish, else the
		/// finish.
		/// </summary>
		public virtual void OnWinDone()
		{
			switch( controller.controllers.mission.GetCurrentMission().state )
			{
				case Application.Misc.Mission.State.NORMAL:
					controller.ChangeState( Controller.State.FINISH );
					break;
				case Application.Misc.Mission.State.COMPLETE:
					controller.popups.currency.mission.Show( null );
					break;
			}
		}



		public virtual void OnBest()
		{
			controller.controllers.notifications.Show( ConNotifications.Type.SCORE );
		}

		public virtual void OnMissionComplete()
		{
			controller.controllers.notifications.Show( ConNotifications.Type.MISSION );
		}

		public virtual void Reset()
		{
			// Steps through the seven palettes in order, wrapping 6 back to 0, before the
			// controller and colours reset.
			colorIndex = ( colorIndex + 1 ) % 7;
			controller.Reset();
			UpdateColor( false );
			uiColorController.UpdateUIColor();
		}

		public virtual UnityEngine.Color GetBackgroundColor()
		{
			float h = colorBHs[colorIndex];
			float s = colorBSs[colorIndex];
			float v = colorBVs[colorIndex];
			return UnityEngine.Color.HSVToRGB( h, s, v );
		}

		public virtual UnityEngine.Color GetColor()
		{
			float h = colorFHs[colorIndex];
			float s = colorFSs[colorIndex];
			float v = colorFVs[colorIndex];
			return UnityEngine.Color.HSVToRGB( h, s, v );
		}

		/// <summary>
		/// Keeps the palette's saturation and value for the current index but uses the caller's
		/// hue.
		/// </summary>
		public virtual UnityEngine.Color GetColor( float h )
		{
			float s = colorFSs[colorIndex];
			float v = colorFVs[colorIndex];
			return UnityEngine.Color.HSVToRGB( h, s, v );
		}

		protected virtual void UpdateIndexes()
		{
			index.selectBall = controller.controllers.store.GetCurrentIndex( Application.Misc.Item.Type.BALL );
			index.selectPlate = controller.controllers.store.GetCurrentIndex( Application.Misc.Item.Type.PLATE );

			// A selected id of 2001 means a random pick on every refresh; any other id is used as
			// is.
			switch( index.selectBall )
			{
				case 2001:
					index.ball = controller.controllers.store.GetRandomIndex( Application.Misc.Item.Type.BALL, true );
					break;
				default:
					index.ball = index.selectBall;
					break;
			}

			switch( index.selectPlate )
			{
				case 2001:
					index.plate = controller.controllers.store.GetRandomIndex( Application.Misc.Item.Type.PLATE, true );
					break;
				default:
					index.plate = index.selectPlate;
					break;
			}
		}

		public virtual void UpdateColor( bool animation = true )
		{
			// The random hues and fixed saturation and value set here stay only on the animated
			// path. Without animation they are replaced by the fixed scheme below.
			schemeBackground.hue = Math.Random( 0f, 1f );
			schemeElements.hue = Math.Random( 0f, 1f );

			schemeBackground.saturation = 0.2f;
			schemeBackground.value = 0.7f;

			schemeElements.saturation = 0.5f;
			schemeElements.value = 0.7f;

			if( animation )
			{
				// The animated path tweens control's colour toward GetColor() over 5 with alpha 0.
				// The instant path stops camera and control tweens first, so no running colour
				// tween overrides the direct SetColor.
				controller.control.Sequence( controller.control.Color( 5, GetColor().r, GetColor().g, GetColor().b, 0 ) );
			}
			else
			{
				controller.cameras.main.StopTweens( false );
				controller.control.StopTweens( false );

				schemeBackground.hue = 0.00000f;
				schemeBackground.saturation = 0.00000f;
				schemeBackground.value = 0.4000f;

				schemeElements.hue = 0.1500f;
				schemeElements.saturation = 0.7700f;
				schemeElements.value = 1.0000f;

				controller.control.SetColor( GetColor().r, GetColor().g, GetColor().b, 0 );
			}
		}

		public virtual void UpdateParticles()
		{
			float velocityY = Math.Abs( controller.character.GetVelocityY() );
			float velocityZ = Math.Abs( controller.character.GetVelocityZ() );
			float velocity = Math.Max( velocityY, velocityZ );

			// Streaks appear only when speed on y or z is above 50, one for each started 50: speed
			// 100 gives 2, speed 120 gives 3.
			if( velocity > 50 )
			{
				for( int i = 0; i < velocity / 50; i++ )
				{
					Node decoration = controller.elements.characterDecoration2.Create();

					float angle = Math.Random( 0f, 360f );
					float len = 50;
					float scale = 1;
					double sx = Math.Cos( angle ) * scale;
					double sy = Math.Sin( angle ) * scale;
					double sz = -1;

					// Each streak is parented to the main camera and starts 50 ahead of it. It is
					// rotated by the angle of (sx, sy) plus 90 so its long y axis lies along its
					// line of motion.
					decoration.SetParent( controller.cameras.main, false );

					if( controller.character.GetBoost() && Math.Probably( 20 ) )
					{
						decoration.SetColor( 240f / 255f, 255f / 255f, 0, 255f / 255f );
					}
					else
					{
						decoration.SetColor( 255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f );
					}

					decoration.StopTweens( false );
					decoration.SetScale( 2, Math.Random( 20f, 40f ), 2 );
					decoration.SetFade( 0 );
					decoration.SetPosition( 0, 0, 50 );
					decoration.SetRotation( 0, 0, Math.Rad2Deg( Math.Atan2( sy, sx ) ) + 90 );

					// It fades in after 0.2 while moving by 50·sx, 50·sy and -50 over a duration
					// of 1, then destroys itself.
					decoration.Sequence( decoration.Delay( 0.2 ), decoration.Fade( 0.4, 0.8 ) );
					decoration.Sequence( decoration.MoveBy( 1, len * sx, len * sy, len * sz ), decoration.Finish( () =>
					{
						decoration.Destroy( true );
					} ) );
				}
			}
		}

		public virtual void UpdateMenu()
		{
			controller.character.UpdateMenu();
			controller.generator.UpdateMenu();
		}

		public virtual void UpdateGame()
		{
			controller.character.UpdateGame();
			controller.generator.UpdateGame();
			controller.control.UpdateGame();
			controller.counter.UpdateGame();

			UpdateParticles();
		}

		protected override void Update()
		{
			base.Update();

			// Fog colour is forced to black on every frame.
			UnityEngine.RenderSettings.fogColor = UnityEngine.Color.black;
		}

		public void ChangeGameType( BcData.GameType type )
		{
			controller.counter.gameType = type;
		}

		public void ChangeBgm()
		{
			controller.environment.audio.menu.time = 0;
			// Levels cycle through four tracks: level 1 loads bj0, level 4 loads bj3 and level 5
			// loads bj0 again. Playback time is reset to 0 before the clip changes.
			audio.menu.clip = UnityEngine.Resources.Load<UnityEngine.AudioClip>( "bgm/bj" + ( ( controller.counter.values.level - 1 ) % 4 ) );
		}
	}
}
