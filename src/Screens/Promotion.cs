/*
 * Runs the daily reward screen with seven day elements. OnShow advances a stored day index from 1
 * to 7 once at least 24 hours have passed since the stored time, and starts over at 1 after 48
 * hours or after day 7. It then creates the elements and brings in the double button. OnDouble
 * plays a rewarded video and on success doubles and clicks the current element, and OnComplete
 * swaps the double button for the close button. OnClose picks the next controller state from the
 * state before this screen.
 */
using UnityEngine;
using DG.Tweening;

using Velsavel.Application.Misc;

namespace Velsavel.Application.Screens
{
	public class Promotion : Screen
	{
		[Header("Promotion references")]
		public Promotion.Buttons buttons;
		public Promotion.Texts   texts;
		public Node background;
		public DisplayPromotionElement[] elements;
		protected int index;
		protected override void OnCreate()
		{
			base.OnCreate();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}
		public override void OnShow()
		{
			base.OnShow();

			// Examples: a stored index of 3 with 30 hours elapsed gives 4, and 50 hours gives 1; a
			// stored 7 with 25 hours gives 8, which the check below turns into 1. Under 24 hours
			// the index field is left as it was, 0 on a new instance.
			if (Times.HoursElapsedSince ("promotion.time", 24)) 
			{
				if (Times.HoursElapsedSince ("promotion.time", 48)) 
				{
					// The stored time is reset to the value Times.DayFirstSecond returns, so the
					// next 24 and 48 hour checks are measured from it.
					Storage.SetInt ("promotion.time", Times.DayFirstSecond ());
					index = 1;
				}
				else 
				{
					Storage.SetInt ("promotion.time", Times.DayFirstSecond ());
					index = Storage.GetInt ("promotion.index", 0) + 1;
				}
				// After day 7 the cycle starts again at day 1.
				if(index >= 8)
				{
					index = 1;
					Storage.SetInt("promotion.index", index);
					Storage.Save ();
				}
				else
				{
					Storage.SetInt("promotion.index", index);
					Storage.Save ();
				}
			}
			// elements must hold at least seven entries.
			for(int i = 0; i < 7; i++)
			{
				elements[i].Create();
			}
			buttons.btnDouble.Create();
			buttons.btnDouble.SetFade(0.0f);
			buttons.btnDouble.SetPosition(0f, 100f);
			buttons.btnDouble.SetInteractions(true);
			buttons.btnDouble.Spawn(
				buttons.btnDouble.Sequence(buttons.btnDouble.Delay(0.25f), buttons.btnDouble.MoveBy(0.6f, 0f, 160f).SetEase(Ease.OutElastic, 0f, 0.6f)),
				buttons.btnDouble.Sequence(buttons.btnDouble.Delay(0.25f), buttons.btnDouble.Fade(0.6f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f))
			);
		}
		public override void OnHide()
		{
			base.OnHide();
			for(int i = 0; i < 7; i++)
			{
				elements[i].Destroy();
			}
		}

		public override bool CustomShow()
		{
			controller.environment.background.Sequence(controller.environment.background.Fade(0.5f, 1f));

			Create(true);
			OnShow();
			background.Create();
			background.SetFade(1f);
			// The background enters from one controller width to the right and moves to 0, 0 over
			// 1 s.
			background.SetPosition(controller.GetWidth(), 0f);
			background.Sequence(background.Move(1f, 0f, 0f).SetEase(Ease.OutElastic, 0f, 0.6f));

			return true;
		}
		public override bool CustomHide()
		{
			// OnHide destroys the elements at once; the screen itself is destroyed only after the
			// 1 s background move ends.
			OnHide();
			background.Spawn(
				background.Sequence(background.Fade(0.5f, 0f)),
				background.Sequence(background.Move(1f, 0f, controller.GetHeight()).SetEase(Ease.OutElastic, 0f, 0.6f), background.Finish(()=>{
					Destroy();
				}))
			);

			buttons.close.SetInteractions(false);
			buttons.close.StopTweens();
			buttons.close.Spawn(
				buttons.close.Sequence(buttons.close.MoveBy(0.2f, 0f, -100f).SetEase(Ease.InElastic, 0f, 0.6f)),
				buttons.close.Sequence(buttons.close.Fade(0.2f, 0f).SetEase(Ease.InElastic, 0f, 0.6f))
			);

			return true;
		}
		public virtual void OnComplete()
		{
			// The background starts moving after 3 s, and the close button follows 0.25 s later at
			// 3.25 s.
			background.Sequence(background.Delay(3f), background.Move(1f, 0f, 100f).SetEase(Ease.OutElastic, 0f, 0.6f));
			buttons.btnDouble.Destroy();
			buttons.close.Create();
			buttons.close.SetFade(0.0f);
			buttons.close.SetPosition(0f, 100f);
			buttons.close.SetInteractions(true);
			buttons.close.Spawn(
				buttons.close.Sequence(buttons.close.Delay(3.25f), buttons.close.MoveBy(0.6f, 0f, 200f).SetEase(Ease.OutElastic, 0f, 0.6f)),
				buttons.close.Sequence(buttons.close.Delay(3.25f), buttons.close.Fade(0.6f, 1f).SetEase(Ease.OutElastic, 0f, 0.6f))
			);

		}
		public virtual void OnClick()
		{
		}
		public virtual void OnClose()
		{
			Hide(() => {
				switch (controller.previous) 
				{
				// After a run, loss or revive, closing leads to FINISH; from NONE it goes to MENU
				// and requests the app-rate prompt; any other previous state returns to NONE.
				case Controller.State.GAME: case Controller.State.LOSE: case Controller.State.REVIVE:
					controller.ChangeState(Controller.State.FINISH);
					break;
				case Controller.State.NONE: 
					controller.ChangeState(Controller.State.MENU);
					AdsManager.Instance.ShowAppRate();
					break;
				default:
					controller.ChangeState(Controller.State.NONE);
					break;
				}
			});
		}
		public virtual void OnDouble()
		{
			AdsManager.Instance.ShowRewardedVideo((state) => {
				if(state)
				{
					int i = 0;
					// If several elements are CURRENT, the last one's index is reported; if none
					// is, i stays 0 and the event still reports "0".
					for(int k = 0; k < 7; k++)
					{
						if(elements[k].GetState() == DisplayPromotionElement.State.CURRENT)
						{
							i = k;
							elements[k].SetDouble(true);
							// Passing null triggers the element's click handler after it has been
							// marked doubled.
							elements[k].OnPointerClick(null);
						}
					}
					AdsManager.Instance.UmEvent(AdsManager.PROMOTION_VIDEO, string.Empty + i);
				}
			});
		}

		public virtual int GetIndex()
		{
			return index;
		}
		public virtual bool State()
		{
			// True exactly when showing the screen now would advance the day index in OnShow.
			return Times.HoursElapsedSince ("promotion.time", 24);
		}

		[System.Serializable]
		public struct Texts
		{
		}

		[System.Serializable]
		public struct Buttons
		{
			public Velsavel.Entities.Button close;
			public Velsavel.Entities.Button btnDouble;
		}
	}
}
