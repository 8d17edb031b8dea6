/*
 * Turns horizontal pointer drags into sideways movement of the character, with the camera parent
 * following. On pointer down it stores an offset between the character's x and the pointer, so
 * later moves are relative to where the drag began. Each pointer move works out a target x and a
 * step size. UpdateGame then moves the character by that step on each call until the target is
 * reached or passed. Reset drops the drag on pointer up, menu, finish and lose.
 */
using System;
using UnityEngine;
using Velsavel;
using Velsavel.Application.Entities;

namespace Velsavel.Application
{
    public class Control: Entity
    {
        /// <summary>
        /// scale turns pixels from the screen centre into world units; factor is the number of
        /// UpdateGame steps used to cover a move.
        /// </summary>
        [Header("Control settings")]
        public float scale;
        public float factor;
        [Space]
        public float cameraPositionRange;
        public float cameraPositionFactor;
        [Space]
        public float elementPositionRange;

        /// <summary>
        /// bind is set while a pointer pressed in READY or GAME is held; state marks a move in
        /// progress; direction is true when moving towards positive x.
        /// </summary>
        protected bool bind, state, direction;

        protected Vector2 start, finish, current;

        protected float step, position, destination;
        protected override void OnCreate()
        {
            base.OnCreate();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        /// <summary>
        /// The first press in READY hides the ready screen and changes to GAME once the hide has
        /// finished. The press is still bound at once, because READY shares the binding case.
        /// </summary>
        public virtual void OnPointerDown()
        {
            if (this.controller.state == Controller.State.READY) {
                this.controller.screens.ready.Hide(() => {
                    controller.ChangeState(Controller.State.GAME);
                });
            }

            switch (this.controller.state) {
                case Controller.State.READY:
                case Controller.State.GAME:
                    this.bind = true;
                    // Example: character x 2, pointer 100 px right of centre, scale 50, gives
                    // position = 2 - 2 = 0; a later pointer at 150 px right gives a target of 0 +
                    // 3 = 3.
                    this.position = (this.controller.character.transform.position.x - (this.controller.GetMousePosition().x - this.controller.GetWidth() / 2.0f) / this.scale);
                    break;
                default:
                    break;
            }
          
        }
        public virtual void OnPointerUp()
        {
            this.Reset();
        }
        public virtual void OnPointerMove()
        {
            this.OnPointerUpdate();
        }
        public virtual void OnPointerUpdate()
        {
            switch (this.controller.state) {
                case Controller.State.GAME:
                    // Moves are ignored until the drag is bound and the character is created.
                    if (this.bind && controller.character.states.create) {
                        this.state = true;
                        this.current.x = (this.position + (this.controller.GetMousePosition().x - this.controller.GetWidth() / 2.0f) / this.scale);
                        this.current.y = 0.0f;
                        this.start = this.controller.character.transform.position;
                        // The value is negative when the target is to the right. Example: start 2,
                        // target 3 gives -1, so direction is true; with factor 10 the step is 0.1,
                        // covering the move in about 10 calls.
                        this.destination = (this.start.x - this.current.x);
                        this.direction = (this.destination < 0.0f);
                        this.step = Math.Abs(this.destination) / this.factor;
                    }
                    break;
                default:
                    break;
            }
            
        }
        public virtual void OnMenu()
        {
            this.Reset();
        }
        public virtual void OnFinish()
        {
            this.Reset();
        }
        public virtual void OnLose()
        {
            this.Reset();
        }
        public virtual void Reset()
        {
            this.bind = false;
            this.destination = 0.0f;
            this.step = 0.0f;
        }
        public virtual void UpdateGame()
        {
            if (this.controller.character.states.create == true) {
                var position = this.controller.character.transform.position.x;
                if (this.state == true) {
                    if (this.direction == true) {
                        this.destination += step;
                        position += step;
                        // The move ends once destination has crossed zero, and start is set to the
                        // target.
                        if (this.destination >= 0.0f) {
                            this.state = false;
                            this.start = this.current;
                        }
                    } else {
                        this.destination -= step;
                        position -= step;
                        if (this.destination <= 0.0f) {
                            this.state = false;
                            this.start = this.current;
                        }
                    }
                }
                // The character's x goes through Math.Range with bounds of plus or minus
                // elementPositionRange; y and z stay as they are.
                this.controller.character.
                    SetPosition(Math.Range(position, -this.elementPositionRange, this.elementPositionRange), 
                        this.controller.character.GetPositionY(), 
                        this.controller.character.GetPositionZ());
                // The camera x goes through Math.Range with plus or minus cameraPositionRange, is
                // scaled by cameraPositionFactor, then goes through Math.Range with the same
                // bounds again.
                this.controller.cameras.parent.
                    SetPosition(Math.Range(
                        Math.Range(position, -this.cameraPositionRange, this.cameraPositionRange) * this.cameraPositionFactor,
                        -this.cameraPositionRange,
                        this.cameraPositionRange), this.controller.character.
                    GetPositionY(), this.controller.character.GetPositionZ());
            }

        }
    }
}
