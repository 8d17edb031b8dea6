namespace Velsavel.Application.Popups
{
	/// <summary>
	/// Offers an amount of currency; claim adds it and saves it.
	/// </summary>
	public class Currency : Screens.Screen
	{
		[UnityEngine.Header( "Currency references" )]
		public Velsavel.Entities.Text text;

		protected int amount;

		public virtual void Show( int amount )
		{
			this.amount = amount;
			Show( null );
		}

		public override void OnShow()
		{
			base.OnShow();
			text.SetData( amount );
		}

		public virtual void OnClaim()
		{
			controller.counter.OnCurrency( amount );
			controller.counter.Save();
			Hide( OnClaimed );
		}

		protected virtual void OnClaimed()
		{
		}
	}
}
