namespace Velsavel.Application.Popups
{
	/// <summary>
	/// The reward of the completed mission; claiming it goes on to the finish and to the next
	/// mission.
	/// </summary>
	public class CurrencyMission : Currency
	{
		public override bool CustomShow()
		{
			amount = controller.controllers.mission.GetCurrentMission().values.currency;
			return false;
		}

		/// <summary>
		/// The finish still counts this game for the completed mission; the next one comes after.
		/// </summary>
		protected override void OnClaimed()
		{
			controller.ChangeState( Controller.State.FINISH );
			controller.controllers.mission.Next();
		}
	}
}
