using System;

using Velsavel.Application.Entities;

namespace Velsavel.Application.Screens
{
	/// <summary>
	/// Base of the screens and popups. Show and Hide keep their action; a screen with its own
	/// show or hide (CustomShow or CustomHide returns true) calls OnShow or OnHide when it is
	/// ready, and those run the kept action.
	/// </summary>
	public class Screen : Entity
	{
		protected Action show;
		protected Action hide;

		public virtual void Show( Action done )
		{
			show = done;
			if( !CustomShow() )
			{
				Create();
				OnShow();
			}
		}

		public virtual void Hide( Action done )
		{
			hide = done;
			if( !CustomHide() )
			{
				OnHide();
				Destroy();
			}
		}

		public virtual bool CustomShow()
		{
			return false;
		}

		public virtual bool CustomHide()
		{
			return false;
		}

		public virtual void OnShow()
		{
			Action done = show;
			show = null;
			if( done != null )
			{
				done();
			}
		}

		public virtual void OnHide()
		{
			Action done = hide;
			hide = null;
			if( done != null )
			{
				done();
			}
		}
	}
}
