namespace Velsavel.Application.Popups
{
	/// <summary>
	/// The timed gift: the amount of each kind of gift is set in the scene.
	/// </summary>
	public class CurrencyPresent : Currency
	{
		public enum Type
		{
			FIRST
		}

		[UnityEngine.Header( "CurrencyPresent settings" )]
		public int first;

		public virtual void Show( Type type )
		{
			Show( first );
		}
	}
}
