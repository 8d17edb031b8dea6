using UnityEngine;

using Velsavel.Entities;

namespace Velsavel.Application.Misc
{
	/// <summary>
	/// One day of the daily reward. Today's day is CURRENT; a click on it adds its reward,
	/// twice when doubled, and completes the screen.
	/// </summary>
	public class DisplayPromotionElement : Button
	{
		public enum State
		{
			NONE,
			RECEIVED,
			CURRENT,
			NEXT
		}

		[Header( "DisplayPromotionElement references" )]
		public Controller controller;
		public Screens.Promotion promotion;
		public Text text;

		[Header( "DisplayPromotionElement settings" )]
		public int day;
		public int reward;

		protected State state;
		protected bool isDouble;

		protected override void OnCreate()
		{
			base.OnCreate();
			isDouble = false;
			int index = promotion.GetIndex();
			state = day < index ? State.RECEIVED : day == index ? State.CURRENT : State.NEXT;
			UpdateText();
		}

		public virtual State GetState()
		{
			return state;
		}

		public virtual void SetDouble( bool isDouble )
		{
			this.isDouble = isDouble;
		}

		protected override void OnPointerClick()
		{
			base.OnPointerClick();
			if( state == State.CURRENT )
			{
				state = State.RECEIVED;
				controller.counter.OnCurrency( isDouble ? reward * 2 : reward );
				controller.counter.Save();
				UpdateText();
				promotion.OnComplete();
			}
		}

		protected virtual void UpdateText()
		{
			text.SetData( day, reward, state );
		}
	}
}
