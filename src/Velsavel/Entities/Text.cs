using UnityEngine;

namespace Velsavel.Entities
{
	/// <summary>
	/// A label: SetData fills its format into its UI text.
	/// </summary>
	public class Text : Node
	{
		[Header( "Text settings" )]
		public string format = "{0}";

		public virtual void SetData( params object[] data )
		{
			SetText( string.Format( format, data ) );
		}

		public virtual void SetText( string text )
		{
			GetComponent<UnityEngine.UI.Text>().text = text;
		}
	}
}
