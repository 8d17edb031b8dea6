/*
 * Shows the pre-run screen: it dims the environment background and fades the tutorial in over 0.1
 * s. On hide it fades the tutorial out, then calls OnHide and Destroy itself.
 */
using UnityEngine;
using DG.Tweening;

namespace Velsavel.Application.Screens
{
	public class Ready : Screen
	{
		[Header("Game references")]
		public Node tutorial;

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
			controller.environment.background.Sequence(controller.environment.background.Fade(0.5f, 0.4f));
			tutorial.Create();
			tutorial.SetFade(0f);
			tutorial.Sequence(tutorial.Fade(0.1f, 1f));
			return false;
		}
		public override bool CustomHide()
		{
			tutorial.Sequence(tutorial.Fade(0.1f, 0f), tutorial.Finish(()=>{
				OnHide();
				Destroy();
			}));
			return true;
		}
	}
}
