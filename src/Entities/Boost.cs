namespace Velsavel.Application.Entities
{
	/// <summary>
	/// The boost pick-up on a plate; the character speeds up when it touches it.
	/// </summary>
	public class Boost : Element
	{
	}
}
