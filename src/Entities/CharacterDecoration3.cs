/*
 * Streak piece spawned by Character while grounded; Character scales, rotates and moves its inner
 * element node and destroys the whole decoration when that move ends.
 */
using UnityEngine;

namespace Velsavel.Application.Entities
{

    public class CharacterDecoration3 : Element
    {
        [Header("CharacterDecoration3 references")]
        public Node element;

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
