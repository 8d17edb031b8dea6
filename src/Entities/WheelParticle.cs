/*
 * Entity that sets its sprite to one drawn by Random() from its sprites list whenever SetSprite()
 * is called without arguments.
 */
using System.Collections.Generic;

using DG.Tweening;

namespace Velsavel.Application.Entities
{
	public class WheelParticle : Entity
	{
		[UnityEngine.Header( "WheelParticle sprites" )]
		public List<UnityEngine.Sprite> sprites;

		protected override void OnCreate()
		{
			base.OnCreate();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public virtual void SetSprite()
		{
			SetSprite( sprites.Random() );
		}
	}
}
