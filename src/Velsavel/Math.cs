namespace Velsavel
{
	/// <summary>
	/// The game's maths, in the framework's namespace so that it is the Math its files see.
	/// </summary>
	public static class Math
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// A whole number from min to max, both included.
		/// </summary>
		public static int Random( int min, int max )
		{
			return random.Next( min, max + 1 );
		}

		public static float Random( double min, double max )
		{
			return (float)( min + random.NextDouble() * ( max - min ) );
		}

		/// <summary>
		/// True with the given chance in percent: 0 never, 100 always.
		/// </summary>
		public static bool Probably( double percent )
		{
			return random.NextDouble() * 100 < percent;
		}

		/// <summary>
		/// The value clamped to min..max.
		/// </summary>
		public static float Range( double value, double min, double max )
		{
			return (float)( value < min ? min : value > max ? max : value );
		}

		public static float Abs( double value )
		{
			return (float)System.Math.Abs( value );
		}

		public static float Max( double a, double b )
		{
			return (float)System.Math.Max( a, b );
		}

		public static int Min( int a, int b )
		{
			return System.Math.Min( a, b );
		}

		public static double Cos( double radians )
		{
			return System.Math.Cos( radians );
		}

		public static double Sin( double radians )
		{
			return System.Math.Sin( radians );
		}

		public static double Atan2( double y, double x )
		{
			return System.Math.Atan2( y, x );
		}

		public static double Rad2Deg( double radians )
		{
			return radians * 180 / System.Math.PI;
		}
	}
}
