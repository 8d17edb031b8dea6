/*
 * Track piece that Character lands on: it supplies the speed and jump rate applied on contact, and
 * it sets its own texture from the colour index and disk type.
 */
using UnityEngine;

using System.Collections.Generic; using System.Linq;

namespace Velsavel.Application.Entities
{
    public class Disk : Element
    {
        public float leng = 0;
        public int diskType=0;
        public MeshRenderer meshRender;
        /// <summary>
        /// Set through SetSpeed and read by Character on contact to become its forward speed.
        /// </summary>
        protected double speed;
	    /// <summary>
	    /// Multiplier from forward velocity to upward velocity when Character touches the disk.
	    /// </summary>
	    public float jumpRate = 1;
        protected override void OnCreate()
        {
            base.OnCreate();
            Node_Misc.SetParent(this, controller.environment.parent, false);
            UpdateTexture();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        public virtual void SetSpeed(double speed)
        {
            this.speed = speed;
        }
        public virtual double GetSpeed()
        {
            return this.speed;
        }
        protected virtual void UpdateTexture()
        {
            // The disk type picks the file prefix c, d or t: colorIndex 1 with diskType 1 loads
            // "Plates/d2003".
            int index = 2002 + controller.counter.values.colorIndex;
	        string path = string.Empty;
	        switch (diskType) {
		        case 0:
			        path = "Plates/c" + index;
			        break;
		        case 1:
	                path = "Plates/d" + index;
			        break;
		        case 2:
			        path = "Plates/t" + index;
			        break;
	        }
            Texture texture = Resources.Load(path, typeof(Texture)) as Texture;
            meshRender.material.mainTexture = texture;
        }
    }
}
