using System.Collections.Generic;
using UnityEngine;

namespace ConApplications.Structure
{
	/// <summary>
	/// An application offered for cross promotion.
	/// </summary>
	[System.Serializable]
	public class Application
	{
		public string id;
		public string name;
		public string bundle;
	}
}

namespace ConApplications
{
	/// <summary>
	/// The applications offered for cross promotion, set in the scene, given out in turn.
	/// </summary>
	public class Applications : MonoBehaviour
	{
		[Header( "Applications settings" )]
		public List<Structure.Application> applications = new List<Structure.Application>();

		protected int index;

		public virtual Structure.Application GetApplication()
		{
			Structure.Application application = applications[index % applications.Count];
			index++;
			return application;
		}
	}
}
