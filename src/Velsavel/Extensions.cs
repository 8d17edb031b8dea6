using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Velsavel.Audio;

namespace Velsavel
{
	public static class Extensions
	{
		static readonly Dictionary<AudioSource, Tween> fades = new Dictionary<AudioSource, Tween>();

		/// <summary>
		/// Fades the source's volume from one value to another (at once for no duration), starting
		/// it if it is not playing; a new fade replaces a running one. The source counts as music,
		/// so music off keeps it silent.
		/// </summary>
		public static void Fade( this AudioSource source, double duration, double from, double to, Action<AudioSource> done )
		{
			Tween running;
			if( fades.TryGetValue( source, out running ) )
			{
				running.Kill();
				fades.Remove( source );
			}
			Music.SetVolume( source, from );
			if( !source.isPlaying )
			{
				source.Play();
			}
			if( duration <= 0 )
			{
				Music.SetVolume( source, to );
				done( source );
				return;
			}
			fades[source] = DOTween.To( () => (float)from, v => Music.SetVolume( source, v ), (float)to, (float)duration ).SetEase( Ease.Linear ).OnComplete( () =>
			{
				fades.Remove( source );
				done( source );
			} );
		}

		/// <summary>
		/// The ease of a tween, for the files that do not use DG.Tweening.
		/// </summary>
		public static Tween SetEase( this Tween tween, Ease ease )
		{
			return TweenSettingsExtensions.SetEase( tween, ease );
		}

		public static Tween SetEase( this Tween tween, Ease ease, float amplitude, float period )
		{
			return TweenSettingsExtensions.SetEase( tween, ease, amplitude, period );
		}

		public static T Random<T>( this List<T> list )
		{
			return list[Math.Random( 0, list.Count - 1 )];
		}
	}
}
