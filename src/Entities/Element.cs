/*
 * Base for the level entities. It gives empty visibility callbacks and a colour copy from the
 * control node, and during play it removes any element left far behind the character, including
 * its child nodes.
 */
using UnityEngine;

using System.Collections.Generic; using System.Linq;

namespace Velsavel.Application.Entities
{
    public class Element : Entity
    {
        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Overrides the base visibility callbacks so that visibility changes do nothing.
        /// </summary>
        protected override void OnBecameInvisible()
        {
        }
        protected override void OnBecameVisible()
        {
        }

        protected virtual void UpdateColor()
        {
            // Copies the colour of controller.control onto this element.
            Node_Color.SetColor(this, Node_Color.GetColor(controller.control));
        }
        protected override void Update()
        {
            base.Update();
            if (controller.state == Controller.State.GAME)
            {
                // The check runs only in the GAME state. An element more than 150 units behind the
                // character in z is removed: one at z 100 goes once the character passes z 250.
                if (transform.position.z < controller.character.transform.position.z - 150)
                {
                    // Each child that has a Node is destroyed before the element itself.
                    foreach (Transform component in transform)
                    {
                        Node node = component.GetComponent<Node>();
                        if (node != null)
                        {
                            node.Destroy(true);
                        }
                    }
                    this.Destroy(true);
                }
            }
        }
    }
}
