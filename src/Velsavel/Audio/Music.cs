using System.Collections.Generic;
using UnityEngine;

namespace Velsavel.Audio
{
	/// <summary>
	/// The music setting, saved. Music sources keep the volume they are given; while music is off
	/// they stay silent, and they get it back when it is on again.
	/// </summary>
	public static class Music
	{
		public enum State
		{
			ENABLE,
			DISABLE
		}

		static readonly Dictionary<AudioSource, double> volumes = new Dictionary<AudioSource, double>();

		public static State state
		{
			get { return (State)Storage.GetInt( "music.state", (int)State.ENABLE ); }
		}

		public static void ChangeState()
		{
			Storage.SetInt( "music.state", (int)( state == State.ENABLE ? State.DISABLE : State.ENABLE ) );
			Storage.Save();
			foreach( KeyValuePair<AudioSource, double> pair in volumes )
			{
				pair.Key.volume = state == State.ENABLE ? (float)pair.Value : 0;
			}
		}

		public static void SetVolume( AudioSource source, double volume )
		{
			volumes[source] = volume;
			source.volume = state == State.ENABLE ? (float)volume : 0;
		}
	}
}
