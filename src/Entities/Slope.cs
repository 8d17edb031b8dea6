/*
 * Slope section that, when created, joins the environment's parent node, puts the plate texture
 * for the current colour index on its mesh and picks which coins to show.
 */
using DG.Tweening;

namespace Velsavel.Application.Entities
{
	public class Slope : Element
	{
		public UnityEngine.MeshRenderer meshRender;
		public float leng;

		protected double speed;

		public Coin[] coins;

		protected override void OnCreate()
		{
			base.OnCreate();
			SetParent( controller.environment.parent, false );
			UpdateTexture();

			// A single roll per slope is the value handed to Math.Probably for each coin in turn.
			int rand = Math.Random( 0, 50 );
			for( int i = 0; i < coins.Length; i++ )
			{
				if( Math.Probably( rand ) )
				{
					coins[i].Create( true );
				}
				else
				{
					coins[i].Destroy( true );
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public virtual void SetSpeed( double speed )
		{
			this.speed = speed;
		}

		public virtual double GetSpeed()
		{
			return speed;
		}

		protected virtual void UpdateTexture()
		{
			int index = 2002 + controller.counter.values.colorIndex;
			string path = "Plates/" + index;
			// The texture is loaded from Resources and assigned to meshRender's material rather
			// than through SetTexture.
			UnityEngine.Texture texture = UnityEngine.Resources.Load( path, typeof( UnityEngine.Texture ) ) as UnityEngine.Texture;
			meshRender.material.mainTexture = texture;
		}
	}
}
