/*
 * Shows the settings screen. CustomShow fades in the background, calls OnShow only when that fade
 * ends, and slides the decoration, title and close button down with an elastic ease. The close
 * button becomes clickable only after its slide. Sound, music and vibration handlers flip static
 * state holders. UpdateButtons copies those states onto the switch buttons and removes the
 * vibration row where Vibration.Support is false. Closing hides the screen and then returns the
 * controller to NONE.
 */
using UnityEngine;
using DG.Tweening;

using Sound = Velsavel.Audio.Sound;
using Music = Velsavel.Audio.Music;

namespace Velsavel.Application.Screens
{
	public class More : Screen
	{
		[Header("More references")]
		public More.Buttons   buttons;
		public More.Texts     texts;
		[Header("More references")]
		public Node           decoration1;
		public Node           background;

		public override void OnShow()
		{
			base.OnShow();
		}		
		public override void OnHide()
		{
			base.OnHide();
		}

		public override bool CustomShow()
		{
			Create(true);

			background.Create();
			background.SetFade(0f);
			// OnShow runs 0.2 s after showing starts, once the background fade has ended.
			background.Sequence(background.Fade(0.2f, 1f), background.Finish(()=>{
				OnShow();
			}));

			decoration1.Create();
			decoration1.SetPosition(0f, 400f);
			decoration1.Sequence(decoration1.Move(0.6f, 0f, 90f).SetEase(Ease.OutElastic, 0f, 0.6f));

			texts.title.Create();
			texts.title.SetPosition(0f, 90f);
			// The title and close button share the start y of 90 and the same -245 move, so they
			// travel together; the close button sits 110 units to the right.
			texts.title.Sequence(texts.title.MoveBy(0.6f, 0f, -245f).SetEase(Ease.OutElastic, 0f, 0.6f));

			buttons.close.Create();
			buttons.close.SetPosition(110f, 90f);
			buttons.close.Sequence(buttons.close.MoveBy(0.6f, 0f, -245f).SetEase(Ease.OutElastic, 0f, 0.6f), buttons.close.Finish(()=>{
				buttons.close.SetInteractions(true);
			}));
			// Switch visuals are set from the static states each time the screen is shown.
			UpdateButtons();

			return true;
		}
		public override bool CustomHide()
		{
			// The screen calls OnHide and Destroy itself once the 0.1 s fade-out ends, and so
			// returns true.
			background.Sequence(background.Fade(0.1f, 0f), background.Finish(()=>{
				OnHide();
				Destroy();
			}));

			return true;
		}

		public virtual void OnClose()
		{
			Hide(() => {
				controller.ChangeState(Controller.State.NONE);
			});
		}
		public virtual void OnFacebook()
		{
			AdsManager.Instance.OpenFacebook();
		}
		public virtual void OnTwitter()
		{
			AdsManager.Instance.OpenFacebook();
		}
		public virtual void OnInstagram()
		{
			AdsManager.Instance.OpenFacebook();
		}
		public virtual void OnSound()
		{
			Sound.ChangeState();
		}
		public virtual void OnMusic()
		{
			Music.ChangeState();
		}
		public virtual void OnVibration()
		{
			// The state is flipped first, so the switch below reads the new value: turning
			// vibration on gives a medium pulse at once and a heavy one 0.1 s later, and turning
			// it off does nothing more.
			Vibration.ChangeState();
			switch (Vibration.state) 
			{
			case Vibration.State.ENABLE:
				controller.Sequence(controller.Delay(0f), controller.Finish(()=>{
					Vibration.Vibrate(Vibration.Style.MEDIUM);
				}), controller.Delay(0.1f), controller.Finish(()=>{
					Vibration.Vibrate(Vibration.Style.HEAVY);
				}));
				break;
			}
		}
		public virtual void OnServices()
		{
		}
		public virtual void OnRestore()
		{
		}
		public virtual void OnAd()
		{
		}
		public virtual void OnMediations()
		{
			AdsManager.Instance.ShowInterstitial(null);
		}

		protected virtual void UpdateAd()
		{
		}
		protected virtual void UpdateSound()
		{
			switch (Sound.state)
			{
			case Sound.State.ENABLE:
				buttons.sound.ChangeState(Velsavel.Application.Misc.SwitchButton.State.ENABLE, false);
				break;
			case Sound.State.DISABLE:
				buttons.sound.ChangeState(Velsavel.Application.Misc.SwitchButton.State.DISABLE, false);
				break;
			}
		}
		protected virtual void UpdateMusic()
		{
			switch (Music.state)
			{
			case Music.State.ENABLE:
				buttons.music.ChangeState(Velsavel.Application.Misc.SwitchButton.State.ENABLE, false);
				break;
			case Music.State.DISABLE:
				buttons.music.ChangeState(Velsavel.Application.Misc.SwitchButton.State.DISABLE, false);
				break;
			}
		}
		protected virtual void UpdateVibration()
		{
			switch (Vibration.state) 
			{
			case Vibration.State.ENABLE:
				buttons.vibration.ChangeState(Velsavel.Application.Misc.SwitchButton.State.ENABLE, false);
				break;
			case Vibration.State.DISABLE:
				buttons.vibration.ChangeState(Velsavel.Application.Misc.SwitchButton.State.DISABLE, false);
				break;
			}
		}
		public virtual void UpdateButtons()
		{
			UpdateAd();
			UpdateSound();
			UpdateMusic();
			UpdateVibration();
			// The vibration label and switch are created again when Support is true and destroyed
			// when it is false, so the row follows Support on every call.
			if(Vibration.Support())
			{
				texts.vibration.Create();
				buttons.vibration.Create();
			}
			else
			{
				texts.vibration.Destroy();
				buttons.vibration.Destroy();
			}
		}

		[System.Serializable]
		public struct Buttons
		{
			public Velsavel.Entities.Button close;
			public Velsavel.Application.Misc.SwitchButton sound;
			public Velsavel.Application.Misc.SwitchButton music;
			public Velsavel.Application.Misc.SwitchButton vibration;
		}
		[System.Serializable]
		public struct Texts
		{
			public Velsavel.Entities.Text title;
			public Velsavel.Entities.Text sound;
			public Velsavel.Entities.Text music;
			public Velsavel.Entities.Text vibration;
		}
	}
}
