using System.Collections.Generic;
using System.Linq;

using Velsavel.Application.Misc;

namespace Velsavel.Application.Screens
{
	/// <summary>
	/// Lists the balls: a tap selects an unlocked ball, or buys a locked one that the currency
	/// covers.
	/// </summary>
	public class Store : Screen
	{
		[UnityEngine.Header( "Store references" )]
		public Velsavel.Entities.Button element;
		public Node content;

		protected Dictionary<Item, Velsavel.Entities.Button> elements = new Dictionary<Item, Velsavel.Entities.Button>();

		public override void OnShow()
		{
			base.OnShow();
			UpdateElements();
		}

		public virtual void OnElement( Item item )
		{
			switch( item.state )
			{
				case Item.State.LOCKED:
					if( controller.counter.values.currency >= item.price )
					{
						controller.counter.OnCurrency( -item.price );
						controller.counter.Save();
						item.ChangeState( controller, Item.State.SELECTED );
					}
					break;
				default:
					item.ChangeState( controller, Item.State.SELECTED );
					break;
			}
			UpdateElements();
		}

		public virtual void OnClose()
		{
			Hide( () =>
			{
				controller.ChangeState( Controller.State.NONE );
			} );
		}

		/// <summary>
		/// One button a ball, named ball.INDEX, showing the index and SELECTED, the price of a
		/// locked ball, or nothing.
		/// </summary>
		protected virtual void UpdateElements()
		{
			foreach( Item item in controller.controllers.store.items.Where( i => i.type == Item.Type.BALL ) )
			{
				Velsavel.Entities.Button button;
				if( !elements.TryGetValue( item, out button ) )
				{
					button = UnityEngine.Object.Instantiate( element );
					button.name = "ball." + item.index;
					button.SetParent( content, false );
					button.actions.AddListener( () => OnElement( item ) );
					elements[item] = button;
				}
				button.Create( true );
				button.GetComponentsInChildren<Velsavel.Entities.Text>( true )[0].SetData( item.index, item.state == Item.State.LOCKED ? item.price.ToString() : item.state == Item.State.SELECTED ? "SELECTED" : string.Empty );
			}
		}
	}
}
