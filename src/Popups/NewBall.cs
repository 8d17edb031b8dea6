using System;
using System.Linq;

using Velsavel.Application.Misc;

namespace Velsavel.Application.Popups
{
	/// <summary>
	/// Shows a ball: a locked one can be unlocked for a rewarded video. Close hides it and runs
	/// the action it was shown with.
	/// </summary>
	public class NewBall : Screens.Screen
	{
		[UnityEngine.Header( "NewBall references" )]
		public Velsavel.Entities.Text text;
		public Velsavel.Entities.Button unlock;

		protected Item item;
		protected Action done;

		/// <summary>
		/// Shows the first locked item of the type; with none, goes straight on.
		/// </summary>
		public virtual void Show( Item.Type type, Action done )
		{
			Item locked = controller.controllers.store.items.FirstOrDefault( i => i.type == type && i.state == Item.State.LOCKED );
			if( locked != null )
			{
				Show( locked, done );
			}
			else
			{
				done();
			}
		}

		public virtual void Show( Item item, Action done )
		{
			this.item = item;
			this.done = done;
			Show( null );
		}

		public override void OnShow()
		{
			base.OnShow();
			UpdateItem();
		}

		public virtual void OnUnlock()
		{
			AdsManager.Instance.ShowRewardedVideo( ( state ) =>
			{
				if( state )
				{
					item.ChangeState( controller, Item.State.SELECTED );
					UpdateItem();
				}
			} );
		}

		public virtual void OnClose()
		{
			Hide( () =>
			{
				done();
			} );
		}

		protected virtual void UpdateItem()
		{
			text.SetData( item.index, item.state );
			if( item.state == Item.State.LOCKED )
			{
				unlock.Create();
			}
			else
			{
				unlock.Destroy();
			}
		}
	}
}
