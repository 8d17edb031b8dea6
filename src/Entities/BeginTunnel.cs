namespace Velsavel.Application.Entities
{
	/// <summary>
	/// The first piece of the track.
	/// </summary>
	public class BeginTunnel : Element
	{
		protected override void OnCreate()
		{
			base.OnCreate();
			SetParent( controller.environment.parent, false );
		}
	}
}
