/*
 * Tunnel section that, when created, joins the environment's parent node and puts the current
 * plate texture on its top and road meshes. It then chooses whether the left object, the right
 * object, both or neither are shown, and where. The chance of showing them grows with the
 * counter's level.
 */
using DG.Tweening;

namespace Velsavel.Application.Entities
{
	public class Tunnel : Element
	{
		public UnityEngine.MeshRenderer topRender;
		public UnityEngine.MeshRenderer dangerRender;
		public UnityEngine.MeshRenderer roadRender;
		public UnityEngine.GameObject left;
		public UnityEngine.GameObject right;
		public float leng;

		protected double speed;

		protected override void OnCreate()
		{
			base.OnCreate();
			SetParent( controller.environment.parent, false );
			UpdateTexture();

			// At level 10 the bonus is 30, so a base roll of 0 to 50 totals 80 at most, and only
			// the one-side or no-side cases occur. From level 17 the bonus caps at 50, so any
			// total above 45 shows at least one side. Levels up to 3 force 0.
			int rand = Math.Random( 0, 50 );
			rand += Math.Min( controller.counter.values.level * 3, 50 );
			if( controller.counter.values.level <= 3 ) rand = 0;
			if( rand > 85 )
			{
				left.SetActive( true );
				right.SetActive( true );

				if( Math.Probably( 50 ) )
				{
					// The first side drops by 15 + t and moves forward by t, where t is
					// Random(5,20) - 5. The second is placed Random(0,10) + 25 further down and
					// further along than the first.
					var t = Math.Random( 5, 20 ) - 5;
					right.transform.localPosition = new UnityEngine.Vector3( right.transform.localPosition.x, -15 - t, +t );

					t = Math.Random( 0, 10 ) + 25;
					left.transform.localPosition = new UnityEngine.Vector3( left.transform.localPosition.x, right.transform.localPosition.y - t, right.transform.localPosition.z + t );
				}
				else
				{
					var t = Math.Random( 5, 20 ) - 5;
					left.transform.localPosition = new UnityEngine.Vector3( left.transform.localPosition.x, -15 - t, +t );

					t = Math.Random( 0, 10 ) + 25;
					right.transform.localPosition = new UnityEngine.Vector3( right.transform.localPosition.x, left.transform.localPosition.y - t, left.transform.localPosition.z + t );
				}
			}
			else if( rand > 45 )
			{
				if( Math.Probably( 50 ) )
				{
					left.SetActive( true );
					right.SetActive( false );
					// A lone side uses t from Random(10,40). For example, t 20 puts it at y -35, z
					// 20.
					var t = Math.Random( 10, 40 );
					left.transform.localPosition = new UnityEngine.Vector3( left.transform.localPosition.x, -15 - t, +t );
				}
				else
				{
					left.SetActive( false );
					right.SetActive( true );
					var t = Math.Random( 10, 40 );
					right.transform.localPosition = new UnityEngine.Vector3( right.transform.localPosition.x, -15 - t, +t );
				}
			}
			else
			{
				left.SetActive( false );
				right.SetActive( false );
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
			UnityEngine.Texture texture = UnityEngine.Resources.Load( path, typeof( UnityEngine.Texture ) ) as UnityEngine.Texture;
			topRender.material.mainTexture = texture;
			roadRender.material.mainTexture = texture;
		}
	}
}
