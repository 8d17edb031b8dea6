namespace Velsavel.Audio
{
	/// <summary>
	/// The pitch of a sound that climbs while it is played in a run: each play that follows the
	/// last within delay seconds is step higher, and after a pause it is back to 1.
	/// </summary>
	[System.Serializable]
	public class State
	{
		public float delay = 0.5f;

		float pitch = 1;
		float time = float.NegativeInfinity;

		public virtual double Update( double step )
		{
			float now = UnityEngine.Time.time;
			pitch = now - time <= delay ? pitch + (float)step : 1;
			time = now;
			return pitch;
		}
	}
}
