/*
 * Trampoline element that, once created, takes the plate image for the controller's current colour
 * index, so it matches the plates around it.
 */
using DG.Tweening;

namespace Velsavel.Application.Entities
{
	public class Trampoline : Element
	{
		[UnityEngine.Header( "Trampoline references" )]
		public Node element;

		protected override void OnCreate()
		{
			base.OnCreate();
			UpdateTexture();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected virtual void UpdateTexture()
		{
			int index = 2002 + controller.counter.values.colorIndex;
			SetTexture( "Plates/" + index );
		}
	}
}
