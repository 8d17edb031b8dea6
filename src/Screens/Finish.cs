namespace Velsavel.Application.Screens
{
	/// <summary>
	/// After a run: its score and the best, play again or go home, and the timed gift.
	/// </summary>
	public class Finish : Screen
	{
		[UnityEngine.Header( "Finish references" )]
		public Velsavel.Entities.Text score;
		public Velsavel.Entities.Text best;

		public override bool CustomShow()
		{
			Create( true );
			score.SetData( controller.counter.values.score.current );
			best.SetData( controller.counter.values.score.best );
			OnShow();
			return true;
		}

		public virtual void OnPlay()
		{
			Hide( () =>
			{
				controller.ChangeState( Controller.State.GAME );
			} );
		}

		public virtual void OnHome()
		{
			Hide( () =>
			{
				controller.ChangeState( Controller.State.MENU );
			} );
		}
	}
}
