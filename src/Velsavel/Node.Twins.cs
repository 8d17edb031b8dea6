/*
 * Static classes that group Node's members by kind; each method takes the node as its first
 * argument and hands the call to the node's own member of the same name, returning what it
 * returns. No state is kept here, so what a call reads, and what happens when a component is
 * missing, is all decided in Node.
 */
using UnityEngine;
using DG.Tweening;

namespace Velsavel
{
	// The node's members under the names of their groups, taking the node first.

	public static class Node_Color
	{
		public static Color GetColor( Node node )
		{
			return node.GetColor();
		}

		public static void SetColor( Node node, Color color )
		{
			node.SetColor( color );
		}

		/// <summary>
		/// Only the alpha changes: Node.SetFade reads the current colour, swaps in the new alpha
		/// and writes it back, so r, g and b stay as they were.
		/// </summary>
		public static void SetFade( Node node, double alpha )
		{
			node.SetFade( alpha );
		}
	}

	public static class Node_Misc
	{
		public static void SetParent( Node node, Node parent, bool worldPositionStays )
		{
			node.SetParent( parent, worldPositionStays );
		}

		public static void SetTexture( Node node, string path )
		{
			node.SetTexture( path );
		}
	}

	public static class Node_Physics
	{
		/// <summary>
		/// Gives Vector3.zero when the node has no Rigidbody, while the velocity setters and
		/// SetSimulate need one.
		/// </summary>
		public static Vector3 GetVelocity( Node node )
		{
			return node.GetVelocity();
		}

		public static float GetVelocityX( Node node )
		{
			return node.GetVelocityX();
		}

		public static float GetVelocityY( Node node )
		{
			return node.GetVelocityY();
		}

		public static float GetVelocityZ( Node node )
		{
			return node.GetVelocityZ();
		}

		public static void SetSimulate( Node node, bool simulate )
		{
			node.SetSimulate( simulate );
		}

		public static void SetVelocity( Node node, Vector3 velocity )
		{
			node.SetVelocity( velocity );
		}

		public static void SetVelocity( Node node, double x, double y, double z )
		{
			node.SetVelocity( x, y, z );
		}

		public static void SetVelocityY( Node node, double y )
		{
			node.SetVelocityY( y );
		}
	}

	public static class Node_Position
	{
		public static float GetPositionY( Node node )
		{
			return node.GetPositionY();
		}

		public static float GetPositionZ( Node node )
		{
			return node.GetPositionZ();
		}

		public static void SetPosition( Node node, double x, double y, double z )
		{
			node.SetPosition( x, y, z );
		}
	}

	public static class Node_Rotation
	{
		public static void SetRotation( Node node, double x, double y, double z )
		{
			node.SetRotation( x, y, z );
		}
	}

	public static class Node_Scale
	{
		public static float GetScaleX( Node node )
		{
			return node.GetScaleX();
		}

		public static void SetScale( Node node, double scale )
		{
			node.SetScale( scale );
		}

		public static void SetScale( Node node, double x, double y, double z )
		{
			node.SetScale( x, y, z );
		}
	}

	public static class Tweener_Color
	{
		public static Tween Fade( Node node, double time, double alpha )
		{
			return node.Fade( time, alpha );
		}
	}

	public static class Tweener_Misc
	{
		/// <summary>
		/// The tween returned here is a carrier that only means something as a step of
		/// Node.Sequence, which applies it to the sequence and kills it instead of playing it; Name
		/// works the same way.
		/// </summary>
		public static Tween Loops( Node node, LoopType type = LoopType.Restart )
		{
			return node.Loops( type );
		}

		public static Tween Name( Node node, string name )
		{
			return node.Name( name );
		}
	}

	public static class Tweener_Move
	{
		/// <summary>
		/// The offset is added to the local position the node has when the tween starts, so with z
		/// left at 0 the depth is unchanged: from (1, 2, 5), MoveBy(t, 3, 0) ends at (4, 2, 5).
		/// </summary>
		public static Tween MoveBy( Node node, double time, double x, double y, double z = 0 )
		{
			return node.MoveBy( time, x, y, z );
		}
	}

	public static class Tweener_Scale
	{
		public static Tween Scale( Node node, double time, double scale )
		{
			return node.Scale( time, scale );
		}
	}
}
