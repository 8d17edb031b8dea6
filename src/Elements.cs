/*
 * Keeps one reusable pool for each kind of track element. Elements are hidden rather than freed,
 * and pause, resume and reset act on whichever pooled elements are currently created, across every
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Velsavel.Application
{
	/// <summary>
	/// The pools of the elements that the generator and the character make.
	/// </summary>
	[System.Serializable]
	public class Elements
	{
		/// <summary>
		/// Instances of one prefab: a destroyed instance is made again before a new one is copied.
		/// </summary>
		[System.Serializable]
		public class Pool
		{
			public Node prefab;

			/// <summary>
			/// Grows only: instances are never removed, so a pool's size is the most that were ever
			/// live at once.
			/// </summary>
			readonly List<Node> elements = new List<Node>();

			public virtual Node Create()
			{
				// The first instance that is not currently created is reused. For example, with
				// three instances and the second destroyed, the second is created again and no
				// copy is made.
				foreach( Node element in elements )
				{
					if( !element.states.create )
					{
						return element.Create();
					}
				}
				Node node = Object.Instantiate( prefab );
				elements.Add( node );
				return node.Create();
			}

			public virtual IEnumerable<Node> GetElements()
			{
				return elements;
			}
		}

		public Pool plate;
		public Pool coin;
		public Pool tunnels;
		public Pool roller;
		public Pool thinSlope;
		public Pool thinSlopeS;
		public Pool begin;
		public Pool finishPlate;
		public Pool diskCircle;
		public Pool diskDiamond;
		public Pool diskTriangle;
		public Pool decoration1;
		public Pool characterDecoration2;
		public Pool characterDecoration3;

		IEnumerable<Node> Live()
		{
			foreach( Pool pool in new[] { plate, coin, tunnels, roller, thinSlope, thinSlopeS, begin, finishPlate, diskCircle, diskDiamond, diskTriangle, decoration1, characterDecoration2, characterDecoration3 } )
			{
				// Walks a copy of each pool's list, so a caller may create elements, which can
				// grow the list, while it consumes this lazy sequence.
				foreach( Node element in new List<Node>( pool.GetElements() ) )
				{
					if( element.states.create )
					{
						yield return element;
					}
				}
			}
		}

		public virtual void Pause()
		{
			foreach( Node element in Live() )
			{
				element.Pause();
			}
		}

		public virtual void Resume()
		{
			foreach( Node element in Live() )
			{
				element.Resume();
			}
		}

		public virtual void Reset()
		{
			foreach( Node element in Live() )
			{
				element.Destroy( true );
			}
		}
	}
}
