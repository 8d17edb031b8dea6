namespace Velsavel.Application.Screens
{
	/// <summary>
	/// Offers to go on with the run for a rewarded video.
	/// </summary>
	public class Revive : Screen
	{
		/// <summary>
		/// Once the video is watched, the distance run so far is kept and the run goes on.
		/// </summary>
		public virtual void OnRevive()
		{
			AdsManager.Instance.ShowRewardedVideo( ( state ) =>
			{
				if( state )
				{
					controller.counter.AddCharacterReviveDistance( controller.character.GetPositionZ() + controller.counter.values.characterRevivePositionZ );
					Hide( () =>
					{
						controller.ChangeState( Controller.State.GAME );
					} );
				}
			} );
		}

		public virtual void OnSkip()
		{
			Hide( () =>
			{
				controller.ChangeState( controller.screens.promotion.State() ? Controller.State.PROMOTION : Controller.State.FINISH );
			} );
		}
	}
}
