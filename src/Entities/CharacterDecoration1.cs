/*
 * Element subclass that only passes creation and destruction through to the base.
 */
using UnityEngine;

namespace Velsavel.Application.Entities
{

    public class CharacterDecoration1 : Element
    {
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
