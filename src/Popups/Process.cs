using System;

namespace Velsavel.Application.Popups
{
	/// <summary>
	/// Shows its text while a step works, then hides and reports it done.
	/// </summary>
	public class Process : Screens.Screen
	{
		public enum Type
		{
			PROMOTION
		}

		[UnityEngine.Header( "Process references" )]
		public Velsavel.Entities.Text text;

		[UnityEngine.Header( "Process settings" )]
		public double time = 0.5;

		public virtual void Show( Type type, Action<bool> done, string text )
		{
			this.text.SetText( text );
			Show( null );
			Sequence( Delay( time ), Finish( () =>
			{
				Hide( () =>
				{
					done( true );
				} );
			} ) );
		}
	}
}
