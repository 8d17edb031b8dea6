using Velsavel.Application.Entities;

namespace Velsavel.Application
{
	/// <summary>
	/// Gives the UI the colours of the environment's current scheme.
	/// </summary>
	public class UIColorController : Entity
	{
		[UnityEngine.Header( "UIColorController references" )]
		public Node[] nodes;
		public Node background;

		public virtual void UpdateUIColor()
		{
			foreach( Node node in nodes )
			{
				node.SetColor( controller.environment.GetColor() );
			}
			background.SetColor( controller.environment.GetBackgroundColor() );
		}
	}
}
