/*
 * Runs the in-run HUD. Showing it pops in the score text and pause button from scale 0. In NORMAL
 * game type it also creates the level label and progress bar; in any other type it destroys them.
 * Each frame Update places the progress bar from the character's Z position, and UpdateData pushes
 * score and timer values. OnWin and OnLose shrink and destroy the pause button, and OnTimeStart
 * and OnTimeFinish fade the timer text in and out.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Velsavel.Application.Screens
{
	public class Game : Screen
	{
		[Header("Game references")]
		public Game.Buttons   buttons;
		public Game.Texts     texts;
		public Node           progress;
		public Node           progressBackground;
		public Node           progressForeground;
		public Node           progressElement;

		public override void OnShow()
		{
			base.OnShow();
			// The second menu-audio fade is started from the first fade's callback, so the two run
			// one after the other.
			controller.environment.audio.menu.Fade(1f, 1f, 0f, (AudioSource source) => {
				controller.environment.audio.menu.Fade(2f, 0f, 1f, (AudioSource source2) => {
				});
			});
		}
		public override void OnHide()
		{
			base.OnHide();
			// The timer text is destroyed here as well as in OnTimeFinish, so it is gone even if
			// the screen hides while the timer is showing.
			texts.time.Destroy();
			controller.environment.audio.menu.Fade(0f, 1f, 0f, (AudioSource source) => {
			});
		}

		public override bool CustomShow()
		{
			controller.environment.background.Sequence(controller.environment.background.Fade(0.5f, 0f));
			texts.score.Create();
			texts.score.SetScale(0f);
			texts.score.Sequence(texts.score.Scale(0.2f, 1f));
			if(controller.counter.gameType == BcData.GameType.NORMAL)
			{
				progress.Create();
				texts.lv.Create();
				texts.lv.SetScale(0f);
				texts.lv.Sequence(texts.lv.Scale(0.2f, 1f));
				// For example, level 3 shows as "Lv3".
				texts.lv.gameObject.GetComponent<Text>().text = "Lv" + controller.counter.values.level;
			}
			else
			{
				progress.Destroy();
				texts.lv.Destroy();
			}
			buttons.pause.Create();
			buttons.pause.SetInteractions(true);
			buttons.pause.SetScale(0f);
			buttons.pause.Sequence(buttons.pause.Scale(0.1f, 1f));
			return false;
		}
		public override bool CustomHide()
		{
			return false;
		}

		public virtual void OnLose()
		{
			buttons.pause.SetInteractions(false);
			buttons.pause.Sequence(buttons.pause.Scale(0.1f, 0f), buttons.pause.Finish(()=>{
				buttons.pause.Destroy();
			}));
		}
		public virtual void OnWin()
		{
			buttons.pause.SetInteractions(false);
			buttons.pause.Sequence(buttons.pause.Scale(0.1f, 0f), buttons.pause.Finish(()=>{
				buttons.pause.Destroy();
			}));
		}
		public virtual void OnTimeStart()
		{
			texts.time.Create();
			texts.time.StopTweens();
			texts.time.SetFade(0f);
			texts.time.Sequence(texts.time.Fade(0.2f, 1f));
		}
		public virtual void OnTimeFinish()
		{
			texts.time.Sequence(texts.time.Fade(0.4f, 0f), texts.time.Finish(()=>{
				texts.time.Destroy();
			}));
		}
		public virtual void OnPause()
		{
			controller.Pause();
		}

		protected override void Update()
		{
			base.Update();
			// Progress is distance covered over level length: at Z 30, with a revive offset of 20
			// and a level distance of 100, it is 0.5.
			progressForeground.SetProgress((controller.character.GetPositionZ() + controller.counter.values.characterRevivePositionZ) / controller.counter.values.levelDistance);
			// Maps progress 0..1 to an X offset centred on the bar, keeping the marker 25 units
			// inside each end: a 650-wide bar gives -300 at 0, 0 at 0.5 and 300 at 1.
			progressElement.SetPositionX((progressForeground.GetWidth() - 50f) * (progressForeground.GetProgress() - 0.5f));
		}
		public virtual void UpdateData()
		{
			texts.score.SetData(controller.counter.values.score.current);
			// A time of 0 or less leaves the last shown value in place.
			if(controller.counter.values.time > 0)
			{
				texts.time.SetText(string.Empty + controller.counter.values.time);
			}
		}

		[System.Serializable]
		public struct Buttons
		{
			public Velsavel.Entities.Button pause;
		}
		[System.Serializable]
		public struct Texts
		{
			public Velsavel.Entities.Text score;
			public Velsavel.Entities.Text time;
			public Velsavel.Entities.Text lv;
		}
	}
}
