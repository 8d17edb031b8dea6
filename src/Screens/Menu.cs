/*
 * Drives the main menu. Showing it dims the environment background, drops the title and name shade
 * in with an elastic move and fade, and marks the selected game mode. After 0.5 s it slides the
 * bottom bar into place and pops its four buttons in one after another. Hiding reverses the title,
 * name shade and score animations, then calls OnHide and Destroy itself after 0.5 s. Navigation
 * handlers wait for Hide to finish before changing controller state, while the mode handlers
 * switch the game type and redraw the selection at once.
 */
using UnityEngine;
using DG.Tweening;

namespace Velsavel.Application.Screens
{
	public class Menu : Screen
	{
		[Header("Menu references")]
		public Menu.Buttons   buttons;
		public Menu.Texts     texts;
		[Header("Menu references")]
		public Node           title;
		public Node           nameShade;
		public Node           score;
		public Node           currency;
		public Node           buttom;
		[Space]
		public Node           normalLine;
		public Node           endlessLine;
		[Space]
		public Velsavel.Entities.Text txtNormal;
		public Velsavel.Entities.Text txtEndless;
		[Space]
		public Color selColor;
		public Color unSelColor;
		public Node  tutorial;

		public override void OnShow()
		{
			base.OnShow();
			// The menu music restarts from time 0 and fades in only when arriving from GAME,
			// FINISH, NONE or PROMOTION; for any other previous state it is left untouched here.
			switch(controller.previous)
			{
			case Controller.State.GAME: case Controller.State.FINISH: case Controller.State.NONE:
			case Controller.State.PROMOTION:
				this.Sequence(this.Finish(() => {
					controller.environment.audio.menu.time = 0f;
					controller.environment.audio.menu.Fade(1f, 0f, 1f, (AudioSource source) => {
					});
				}));
				break;
			}
		}
		public override void OnHide()
		{
			base.OnHide();
		}

		public override bool CustomShow()
		{
			controller.environment.background.Sequence(controller.environment.background.Fade(0.5f, 0.4f));

			// CustomShow creates the screen and calls OnShow itself and returns true, whereas Game
			// and Ready return false from CustomShow.
			Create(true);
			OnShow();
			
			// Title
			title.Create();
			title.SetFade(0f);
			title.SetPosition(0f, -340f);
			// The move and the fade share the same 0.1 s delay and 0.6 s length, so they start and
			// end together.
			title.Spawn(
				title.Sequence(title.Delay(0.1f), title.MoveBy(0.6f, 0f, -200f).SetEase(Ease.OutElastic, 0f, 0.6f)), 
				title.Sequence(title.Delay(0.1f), title.Fade(0.6f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f))
			);

			// Name
			nameShade.Create();
			nameShade.SetFade(0f);
			// The shade starts 10 units lower and travels 10 units further than the title (-350
			// and -210 against -340 and -200).
			nameShade.SetPosition(0f, -350f);
			nameShade.Spawn(
				nameShade.Sequence(nameShade.Delay(0.1f), nameShade.MoveBy(0.6f, 0f, -210f).SetEase(Ease.OutElastic, 0f, 0.6f)),
				nameShade.Sequence(nameShade.Delay(0.1f), nameShade.Fade(0.6f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f))	
			);

			// Sets the mode underline and label colours from the current game type before the
			// buttons appear.
			UpdateGameType();

			buttom.SetPosition(0f, -350f);
			this.Sequence(
				this.Delay(0.5f),
				this.Finish(()=>{
					// Counting the 0.5 s outer delay, the four buttons start scaling at 0.8, 0.9,
					// 1.0 and 1.1 s, each for 0.2 s.
					buttom.Sequence(buttom.Move(0.3f, 0f, 0f, 0f));
					buttons.btnShop.Sequence(buttons.btnShop.Delay(0.3f), buttons.btnShop.Scale(0.2f, 1f));
					buttons.btnFacebook.Sequence(buttons.btnFacebook.Delay(0.4f), buttons.btnFacebook.Scale(0.2f, 1f));
					buttons.btnPraise.Sequence(buttons.btnPraise.Delay(0.5f), buttons.btnPraise.Scale(0.2f, 1f));
					buttons.btnSound.Sequence(buttons.btnSound.Delay(0.6f), buttons.btnSound.Scale(0.2f, 1f));
				})
			);

			tutorial.SetFade(0f);
			tutorial.Sequence(tutorial.Fade(0.1f, 1f));

			return true;
		}

		public void UpdateGameType()
		{
			// ENDLESS shows the endless underline and highlights its label; any other type, NORMAL
			// included, shows the normal underline instead.
			if(controller.counter.gameType == BcData.GameType.ENDLESS)
			{
				normalLine.Destroy();
				endlessLine.Create();
				txtEndless.SetColor(selColor);
				txtNormal.SetColor(unSelColor);
			}
			else
			{
				normalLine.Create();
				endlessLine.Destroy();
				txtEndless.SetColor(unSelColor);
				txtNormal.SetColor(selColor);
			}
		}
		public override bool CustomHide()
		{
			tutorial.Fade(0.1f, 0f);
			// Running tweens are stopped first so the entry animation does not keep acting on the
			// node during the exit move.
			title.StopTweens();
			title.Spawn(
				title.Sequence(title.Delay(0f), title.MoveBy(0.2f, 0f, 100f).SetEase(Ease.InElastic, 0f, 0.6f)),
				title.Sequence(title.Delay(0f), title.Fade(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f))
			);
			nameShade.StopTweens();
			nameShade.Spawn(
				nameShade.Sequence(nameShade.Delay(0f), nameShade.MoveBy(0.2f, 0f, 100f).SetEase(Ease.InElastic, 0f, 0.6f)),
				nameShade.Sequence(nameShade.Delay(0f), nameShade.Fade(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f))
			);
			score.StopTweens();
			score.Spawn(
				score.Sequence(score.Delay(0.1f), score.MoveBy(0.2f, 0f, 100f).SetEase(Ease.InElastic, 0f, 0.6f), score.Finish(()=>{
					score.Destroy();
				})),
				score.Sequence(score.Delay(0.1f), score.Fade(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f))
			);

			// The 0.5 s wait outlasts the 0.3 s score exit before the screen calls OnHide and
			// Destroy.
			this.Sequence(
				this.Delay(0.5f), 
				this.Finish(()=>{
					OnHide();
					Destroy();
				})
			);

			return true;
		}

		public virtual void OnStart()
		{
			// The state change runs in Hide's callback, so the menu finishes its exit before GAME
			// starts.
			Hide(() => {
				controller.ChangeState(Controller.State.GAME);
			});
		}
		public virtual void OnRate()
		{
			AdsManager.Instance.Rate();
		}
		public virtual void OnStore()
		{
			Hide(() => {
				controller.ChangeState(Controller.State.STORE);
			});
		}
		public virtual void OnMore()
		{
			Hide(() => {
				controller.ChangeState(Controller.State.MORE);
			});
		}
		public virtual void OnRank()
		{
			AdsManager.Instance.ShowLeaderboard();
		}
		public virtual void OnFacebook()
		{
			AdsManager.Instance.OpenFacebook();
		}
		public virtual void OnPlay()
		{
			controller.ChangeGameType(BcData.GameType.NORMAL);
			UpdateGameType();
		}
		public virtual void OnEndless()
		{
			controller.ChangeGameType(BcData.GameType.ENDLESS);
			UpdateGameType();
		}
		public virtual void OnTwitter()
		{
			AdsManager.Instance.OpenFacebook();
		}
		public virtual void OnInstagram()
		{
			AdsManager.Instance.OpenFacebook();
		}
		public virtual void OnWheel()
		{
			// Changes state at once, without hiding the menu first as OnStart, OnStore and OnMore
			// do.
			controller.ChangeState(Controller.State.WHEEL);
		}

		[System.Serializable]
		public struct Texts
		{
		}

		[System.Serializable]
		public struct Buttons
		{
			public Velsavel.Entities.Button btnShop;
			public Velsavel.Entities.Button btnFacebook;
			public Velsavel.Entities.Button btnPraise;
			public Velsavel.Entities.Button btnSound;
		}
	}
}
