using Velsavel.Application.Entities;

namespace Velsavel.Application.Screens
{
	/// <summary>
	/// The wheel: its particles take a sprite each time it shows.
	/// </summary>
	public class Wheel : Screen
	{
		[UnityEngine.Header( "Wheel references" )]
		public WheelParticle[] particles;

		public override void OnShow()
		{
			base.OnShow();
			foreach( WheelParticle particle in particles )
			{
				particle.SetSprite();
			}
		}

		public virtual void OnClose()
		{
			Hide( () =>
			{
				controller.ChangeState( Controller.State.NONE );
			} );
		}
	}
}
