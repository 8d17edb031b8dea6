/*
 * Fills the track by calling each child generator component until none reports it needs more.
 * Every child transform must carry a Generators.Components. OnMenu and OnGame reset them all,
 * depending on the controller's previous state.
 */
using DG.Tweening;
using UnityEngine;

using Velsavel.Application.Entities;
using Velsavel.Application.Generators;
using Velsavel.Application.Misc;

namespace Velsavel.Application
{
	public class Generator : Entity
	{
		[UnityEngine.Header( "Generator references" )]
		public Components components;

		[UnityEngine.Header( "Generator settings" )]
		public float distance;

		[System.Serializable]
		public struct Components
		{
			public Application.Generators.Plate plate;
		}

		public virtual void OnMenu()
		{
			switch( controller.previous )
			{
				case Controller.State.NONE:
				case Controller.State.GAME:
				case Controller.State.FINISH:
				case Controller.State.MENU:
				case Controller.State.PROMOTION:
					Reset();
					break;
			}
		}

		public virtual void OnGame()
		{
			// In play, positions restart only after a revive or a finish; other previous states
			// keep what is already built.
			switch( controller.previous )
			{
				case Controller.State.REVIVE:
				case Controller.State.FINISH:
					Reset();
					break;
			}
		}

		public virtual void Reset()
		{
			foreach( Transform child in transform )
			{
				child.GetComponent<Application.Generators.Components>().Reset();
			}
		}

		public virtual void UpdateMenu()
		{
			UpdateComponents();
		}

		public virtual void UpdateGame()
		{
			UpdateComponents();
		}

		public virtual void UpdateComponents()
		{
			bool done = false;
			// Passes repeat while any component's State() is true after its Create. Each Create
			// must therefore move its component toward State() being false, or the loop does not
			// end.
			while( !done )
			{
				done = true;

				for( int i = 0; i < transform.childCount; i++ )
				{
					Application.Generators.Components component = transform.GetChild( i ).GetComponent<Application.Generators.Components>();
					component.Create();
					if( component.State() )
					{
						done = false;
					}
				}
			}
		}
	}
}
