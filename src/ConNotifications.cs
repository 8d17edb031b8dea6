using Velsavel.Application.Entities;

namespace Velsavel.Application
{
	/// <summary>
	/// Pops a banner with the text for a notification and fades it out.
	/// </summary>
	public class ConNotifications : Entity
	{
		public enum Type
		{
			SCORE,
			MISSION
		}

		[UnityEngine.Header( "ConNotifications references" )]
		public Node banner;
		public Velsavel.Entities.Text text;

		public virtual void Show( Type type )
		{
			text.SetText( I18NManager.Instance.GetValue( type == Type.SCORE ? "NEW BEST SCORE" : "MISSION COMPLETE" ) );
			banner.Create( true );
			banner.SetFade( 1 );
			banner.Sequence( banner.Delay( 1.5 ), banner.Fade( 0.5, 0 ), banner.Finish( () =>
			{
				banner.Destroy( true );
			} ) );
		}
	}
}
