using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Velsavel.Audio;

namespace Velsavel.Entities
{
	/// <summary>
	/// A button: while its interactions are on, a click plays its sound and runs the actions
	/// wired to it in the scene.
	/// </summary>
	public class Button : Node, IPointerClickHandler
	{
		[Header( "Button references" )]
		public AudioSource click;
		public UnityEvent actions = new UnityEvent();

		[Header( "Button settings" )]
		public bool interactions = true;

		public virtual void SetInteractions( bool state )
		{
			interactions = state;
		}

		public void OnPointerClick( PointerEventData data )
		{
			if( interactions )
			{
				OnPointerClickAudio();
				OnPointerClick();
			}
		}

		protected virtual void OnPointerClickAudio()
		{
			Sound.Play( click );
		}

		protected virtual void OnPointerClick()
		{
			actions.Invoke();
		}
	}
}
