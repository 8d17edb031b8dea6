/*
 * Pickup that bobs in place once created; Character destroys it on contact and plays its coin
 * audio source.
 */
using UnityEngine;

using DG.Tweening;

using Velsavel.Audio;

namespace Velsavel.Application.Entities
{

    public class Coin : Element
    {
        [System.Serializable]
        public struct AudioSources
        {
            public AudioSource coin;
        }

        [Header("Audio sources references")]
        public AudioSources audioSources;

        protected override void OnCreate()
        {
            base.OnCreate();
            // Moves up 0.4 over 0.5 s and back down 0.4 over 0.5 s, looping; the two moves cancel,
            // so the coin does not drift.
            this.Spawn(
                this.Sequence(
                    Tweener_Move.MoveBy(this, 0.5, 0, 0.4, 0).SetEase(Ease.InOutSine),
                    Tweener_Move.MoveBy(this, 0.5, 0, -0.4, 0).SetEase(Ease.InOutSine),
                    Tweener_Misc.Loops(this)
                )
            );
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
