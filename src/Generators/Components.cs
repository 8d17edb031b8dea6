/*
 * Base for track generators. It holds a position in the environment parent's space and reports
 * through State() whether more should be created.
 */
using DG.Tweening;
using UnityEngine;

namespace Velsavel.Application.Generators
{
	public class Components : MonoBehaviour
	{
		[UnityEngine.Header( "Component references" )]
		public Controller controller;

		[UnityEngine.Header( "Component settings" )]
		public bool active;

		public Vector3 position;

		public virtual void Reset()
		{
			position.x = 0;
			position.y = 0;
			position.z = 0;
		}

		public virtual void Create()
		{
		}

		public virtual bool State()
		{
			// Camera z 120 with parent z 20 puts the camera at 100. Position.z 150 and distance 80
			// then give 50 < 80, so the result is true while active.
			return active && position.z - ( controller.cameras.main.transform.position.z - controller.environment.parent.transform.position.z ) < controller.generator.distance;
		}

		public virtual Vector3 GetPosition()
		{
			return position;
		}
	}
}
