namespace Velsavel.Application.Popups
{
	/// <summary>
	/// Shown while the run is paused: resume goes on with it, home leaves it for the menu.
	/// </summary>
	public class PauseMenu : Screens.Screen
	{
		public virtual void OnResume()
		{
			Hide( () =>
			{
				controller.Resume();
			} );
		}

		public virtual void OnHome()
		{
			Hide( () =>
			{
				controller.Resume();
				controller.character.Destroy();
				controller.screens.game.Hide( () =>
				{
					controller.ChangeState( Controller.State.MENU );
				} );
			} );
		}
	}
}
