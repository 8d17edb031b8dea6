/*
 * Scenery element placed under the environment parent with a random height on its child node, and
 * textured from the current colour index.
 */
using UnityEngine;

using System.Collections.Generic; using System.Linq;

namespace Velsavel.Application.Entities
{
    public class Decoration : Element
    {
        [Header("Decoration references")]
        public Node element;
        public MeshRenderer meshRender;

        protected override void OnCreate()
        {
            base.OnCreate();
            Node_Misc.SetParent(this, controller.environment.parent, false);
            // The random value runs from -0.01 to an upper bound and is then multiplied by 400.
            // The bound is 0.02 unless Math.Probably(30) holds, in which case it is
            // Math.Random(0.05, 0.07); with a bound of 0.02 the offset is at most 8 units.
            Node_Position.SetPosition(element.Create(), 0, Math.Random(-0.01, !Math.Probably(30) ? 0.02 : Math.Random(0.05, 0.07)) * 400, 0);
            UpdateTexture();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected virtual void UpdateTexture()
        {
            // The texture follows the run's colour index, e.g. colorIndex 2 loads "Plates/4003".
            int index = 4001 + controller.counter.values.colorIndex;
            string path = "Plates/"+index;
            Texture texture = Resources.Load(path, typeof(Texture)) as Texture;
            // Reading material gives this renderer its own material instance, so the texture
            // change does not affect other objects.
            meshRender.material.mainTexture = texture;
        }
    }
}
