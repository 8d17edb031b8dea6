/*
 * Node base whose controller field gives each subclass access to the shared Controller.
 */
using DG.Tweening;

namespace Velsavel.Application.Entities
{
	public class Entity : Node
	{
		[UnityEngine.Header( "Entity references" )]
		public Controller controller;
	}
}
