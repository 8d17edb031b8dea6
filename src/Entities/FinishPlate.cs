/*
 * Finish plate that, when created, moves under the environment's parent node and takes the plate
 * texture for the current colour index. Its two box colliders get their shape only from
 * EnableColliders. The speed and index fields just hold values for other code to read back.
 */
using DG.Tweening;

namespace Velsavel.Application.Entities
{
	public class FinishPlate : Element
	{
		[UnityEngine.Header( "Plate references" )]
		public UnityEngine.BoxCollider collider1;
		public UnityEngine.BoxCollider collider2;

		protected double speed;
		protected int index;

		protected override void OnCreate()
		{
			base.OnCreate();
			SetParent( controller.environment.parent, false );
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

			// Both boxes run along z from 0 to 15.63 × index, centred at half that length, so
			// index 2 gives a 31.26-long box centred at 15.63. collider1 sits 0.8 lower than
			// collider2. The length comes from the argument, not the index field.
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
			// Texture names start at 2002, so colour index 0 loads "Plates/2002" and index 3 loads
			// "Plates/2005".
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
