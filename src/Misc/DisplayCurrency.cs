/*
 * An entity whose icon rotates endlessly once created: the incremental loop makes each repeat add
 * to the rotation reached by the previous one instead of snapping back.
 */
using UnityEngine;
using DG.Tweening;
using Velsavel.Application.Entities;
using Velsavel.Entities;

namespace Velsavel.Application.Misc
{
    public class DisplayCurrency : Velsavel.Application.Entities.Entity
    {
        [Header("DisplayCurrency references")]
        public Node icon;
        public Text text;

        protected override void OnCreate()
        {
            base.OnCreate();
            this.icon.Sequence(this.icon.RotateBy(1, 0, 0, 10), this.icon.Loops(LoopType.Incremental));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
