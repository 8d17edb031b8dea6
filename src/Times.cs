using System;

namespace Velsavel.Application
{
	/// <summary>
	/// Times in whole seconds of the clock (Unix time).
	/// </summary>
	public static class Times
	{
		public static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		public static int Minutes( int minutes )
		{
			return minutes * 60;
		}

		public static int MinutesLeft( int time )
		{
			return ( time - Now() ) / 60;
		}

		/// <summary>
		/// The seconds part of the time left, or the negative time since, once it has passed.
		/// </summary>
		public static int SecondsLeft( int time )
		{
			int left = time - Now();
			return left < 0 ? left : left % 60;
		}

		public static string Decorate( int value )
		{
			return value.ToString( "00" );
		}

		public static bool HoursElapsedSince( string key, int hours )
		{
			return Now() - Storage.GetInt( key, 0 ) >= hours * 3600;
		}

		/// <summary>
		/// The first second of today, local time.
		/// </summary>
		public static int DayFirstSecond()
		{
			return (int)new DateTimeOffset( DateTime.Today ).ToUnixTimeSeconds();
		}
	}
}
