using System.Collections.Generic;
using System.Linq;

using Velsavel.Application.Entities;
using Velsavel.Application.Misc;

namespace Velsavel.Application
{
	/// <summary>
	/// The store's items, set in the scene and restored from storage at start.
	/// </summary>
	public class ConStore : Entity
	{
		[UnityEngine.Header( "ConStore settings" )]
		public List<Item> items = new List<Item>();

		protected override void OnStart()
		{
			base.OnStart();
			foreach( Item item in items )
			{
				item.Reset();
			}
		}

		/// <summary>
		/// The items by type, each type as one page.
		/// </summary>
		public virtual IEnumerable<IEnumerable<IEnumerable<Item>>> GetTypes()
		{
			return items.GroupBy( item => item.type ).Select( type => new[] { type.ToArray() } ).ToArray();
		}

		public virtual Item GetItem( Item.Type type, int index )
		{
			return items.FirstOrDefault( item => item.type == type && item.index == index );
		}

		public virtual int GetCurrentIndex( Item.Type type )
		{
			Item item = items.FirstOrDefault( i => i.type == type && i.state == Item.State.SELECTED );
			return item != null ? item.index : 0;
		}

		/// <summary>
		/// A random item other than 2001, the item that asks for a random one; with unlocked, only
		/// an item that is not locked.
		/// </summary>
		public virtual int GetRandomIndex( Item.Type type, bool unlocked )
		{
			Item[] usable = items.Where( item => item.type == type && item.index != 2001 && ( !unlocked || item.state != Item.State.LOCKED ) ).ToArray();
			return usable[Math.Random( 0, usable.Length - 1 )].index;
		}

		/// <summary>
		/// A locked item is unlocked and selected, and the unlock popup shows it; the popup then
		/// goes on as after a win.
		/// </summary>
		public virtual bool UnLock( Item.Type type, int index )
		{
			Item item = GetItem( type, index );
			if( item == null || item.state != Item.State.LOCKED )
			{
				return false;
			}
			item.ChangeState( controller, Item.State.SELECTED );
			controller.popups.unlock.newBall.Show( item, controller.environment.OnWinDone );
			return true;
		}

		/// <summary>
		/// A locked ball is offered in the unlock popup, which then goes on as after a win.
		/// </summary>
		public virtual bool ShowNewBallUnlock( int index )
		{
			Item item = GetItem( Item.Type.BALL, index );
			if( item == null || item.state != Item.State.LOCKED )
			{
				return false;
			}
			controller.popups.unlock.newBall.Show( item, controller.environment.OnWinDone );
			return true;
		}

		/// <summary>
		/// Selects the plate of the level, going round the plates.
		/// </summary>
		public virtual void UsePlantByLv( int level )
		{
			Item[] plates = items.Where( item => item.type == Item.Type.PLATE ).ToArray();
			if( plates.Length > 0 )
			{
				plates[( level - 1 ) % plates.Length].ChangeState( controller, Item.State.SELECTED );
			}
		}
	}
}
