using UnityEngine;

namespace Velsavel
{
	/// <summary>
	/// The vibration setting, saved, and the pulses of each style.
	/// </summary>
	public static class Vibration
	{
		public enum State
		{
			ENABLE,
			DISABLE
		}

		public enum Style
		{
			NO,
			SIMPLE,
			DOUBLE,
			MEDIUM,
			HEAVY
		}

		public static State state
		{
			get { return (State)Storage.GetInt( "vibration.state", (int)State.ENABLE ); }
		}

		public static void ChangeState()
		{
			Storage.SetInt( "vibration.state", (int)( state == State.ENABLE ? State.DISABLE : State.ENABLE ) );
			Storage.Save();
		}

		/// <summary>
		/// The game is made for phones, which vibrate.
		/// </summary>
		public static bool Support()
		{
			return true;
		}

		public static void Vibrate( Style style )
		{
			if( state == State.ENABLE && style != Style.NO )
			{
				Handheld.Vibrate();
				if( style == Style.DOUBLE )
				{
					Handheld.Vibrate();
				}
			}
		}
	}
}
