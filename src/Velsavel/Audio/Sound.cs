/*
 * Keeps the sound on/off choice in storage, reading it afresh on each access, and plays an audio
 * source only while sound is on.
 */
using UnityEngine;

namespace Velsavel.Audio
{
	/// <summary>
	/// The sound setting, saved, and the sound effects that obey it.
	/// </summary>
	public static class Sound
	{
		public enum State
		{
			ENABLE,
			DISABLE
		}

		public static State state
		{
			get { return (State)Storage.GetInt( "sound.state", (int)State.ENABLE ); }
		}

		public static void ChangeState()
		{
			Storage.SetInt( "sound.state", (int)( state == State.ENABLE ? State.DISABLE : State.ENABLE ) );
			Storage.Save();
		}

		public static void Play( AudioSource source, double volume = 1, double pitch = 1 )
		{
			if( state == State.ENABLE && source != null )
			{
				// Volume and pitch are set on every play, since a source keeps the values left by
				// its previous play.
				source.volume = (float)volume;
				source.pitch = (float)pitch;
				source.Play();
			}
		}
	}
}
