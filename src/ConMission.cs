using Velsavel.Application.Entities;
using Velsavel.Application.Misc;

namespace Velsavel.Application
{
	/// <summary>
	/// Holds the current mission, whose index is saved, and hands it the game's events.
	/// </summary>
	public class ConMission : Entity
	{
		protected Mission mission;

		protected override void OnStart()
		{
			base.OnStart();
			mission = new Mission( controller, Storage.GetInt( "missions.index", 0 ) );
		}

		public virtual Mission GetCurrentMission()
		{
			return mission;
		}

		/// <summary>
		/// Once a completed mission's reward is taken, the next one takes its place.
		/// </summary>
		public virtual void Next()
		{
			Storage.SetInt( "missions.index", mission.GetIndex() + 1 );
			Storage.Save();
			mission = new Mission( controller, mission.GetIndex() + 1 );
		}

		public virtual void OnMenu()
		{
			mission.OnMenu();
		}

		public virtual void OnGame()
		{
			mission.OnGame();
		}

		public virtual void OnFinish()
		{
			mission.OnFinish();
		}

		public virtual void OnScore( int value )
		{
			mission.OnScore( value );
		}

		public virtual void OnCurrency( int value )
		{
			mission.OnCurrency( value );
		}

		public virtual void OnJump( int value )
		{
			mission.OnJump( value );
		}

		public virtual void OnBoost( int value )
		{
			mission.OnBoost( value );
		}
	}
}
