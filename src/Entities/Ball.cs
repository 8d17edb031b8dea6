namespace Velsavel.Application.Entities
{
	/// <summary>
	/// Base of the player's ball.
	/// </summary>
	public class Ball : Entity
	{
	}
}
