/*
 * Shows one of two nodes according to an enabled or disabled state, optionally with a short scale
 * pulse.
 */
using UnityEngine;

using Velsavel.Entities;

namespace Velsavel.Application.Misc
{
	/// <summary>
	/// An on/off button: a click flips it before its actions run.
	/// </summary>
	public class SwitchButton : Button
	{
		public enum State
		{
			ENABLE,
			DISABLE
		}

		[Header( "SwitchButton references" )]
		public Node enable;
		public Node disable;

		/// <summary>
		/// Starts as ENABLE, the enum default, until ChangeState is called.
		/// </summary>
		protected State state;

		public virtual void ChangeState( State state, bool animation )
		{
			this.state = state;
			if( state == State.ENABLE )
			{
				enable.Create();
				disable.Destroy();
			}
			else
			{
				enable.Destroy();
				disable.Create();
			}
			if( animation )
			{
				Sequence( Scale( 0.1, 1.1 ), Scale( 0.1, 1.0 ) );
			}
		}

		protected override void OnPointerClick()
		{
			// The state is flipped before base runs the actions, so they read the new state.
			ChangeState( state == State.ENABLE ? State.DISABLE : State.ENABLE, true );
			base.OnPointerClick();
		}
	}
}
