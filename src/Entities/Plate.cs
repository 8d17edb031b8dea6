/*
 * Track plate that, when created, moves under the environment's parent node, removes its
 * trampoline and boost children through Destroy(true), and takes the texture for the current
 * colour index. Collider geometry comes only from EnableColliders. Speed and index are stored for
 * other code to read back.
 */
using DG.Tweening;

namespace Velsavel.Application.Entities
{
	public class Plate : Element
	{
		[UnityEngine.Header( "Plate references" )]
		public Trampoline trampoline;
		public Boost boost;

		[UnityEngine.Header( "Plate references" )]
		public UnityEngine.BoxCollider collider1;
		public UnityEngine.BoxCollider collider2;

		protected double speed;
		protected int index;

		protected override void OnCreate()
		{
			base.OnCreate();
			SetParent( controller.environment.parent, false );
			// Both extras are destroyed on creation, so a new plate shows them only if something
			// creates them again afterwards.
			trampoline.Destroy( true );
			boost.Destroy( true );
			UpdateTexture();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public virtual void EnableColliders( int index )
		{
			collider1.enabled = true;
			collider2.enabled = true;

			// Length along z is 15.63 × index, starting at z 0, so index 3 gives 46.89 centred at
			// 23.445. Width 6 and height 2 are fixed. The argument shadows the index field.
			collider1.center = new UnityEngine.Vector3( 0, -0.8f, 15.63f * index / 2 );
			collider1.size = new UnityEngine.Vector3( 6, 2, 15.63f * index );

			collider2.center = new UnityEngine.Vector3( 0, 0, 15.63f * index / 2 );
			collider2.size = new UnityEngine.Vector3( 6, 2, 15.63f * index );
		}

		public virtual void DisableColliders()
		{
			collider1.enabled = false;
			collider2.enabled = false;
		}

		public virtual void SetSpeed( double speed )
		{
			this.speed = speed;
		}

		public virtual double GetSpeed()
		{
			return speed;
		}

		public virtual void SetIndex( int index )
		{
			this.index = index;
		}

		public virtual int GetIndex()
		{
			return index;
		}

		protected virtual void UpdateTexture()
		{
			// Texture follows the counter's colour index: 2002 plus colorIndex, which each win moves
			// on through 0..3.
			int index = 2002 + controller.counter.values.colorIndex;
			SetTexture( "Plates/" + index );
		}

		protected override void Update()
		{
			base.Update();

			collider1.center = new UnityEngine.Vector3( collider1.center.x, collider1.center.y, collider1.center.z );
			collider2.center = new UnityEngine.Vector3( collider2.center.x, collider2.center.y, collider2.center.z );
		}
	}
}
