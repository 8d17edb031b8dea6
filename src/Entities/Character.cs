/*
 * Drives the player ball through a run. Unity collision and trigger callbacks are routed by the
 * other object's tag to per-surface handlers. Each handler sets the forward speed, the ground flag
 * and lastBlockId, and some also change the vertical velocity. UpdateGame turns speed, the
 * trampoline factor, the tunnel flag and the finish flag into a velocity each call, and checks for
 * falling below the plate line. Update spins the ball and counts frames spent airborne, which
 * starts the burn effect; OnGround resets that count and ends the burn. OnCreate resets all
 * per-run state and then picks the particle set for the current ball.
 */
using UnityEngine;

using DG.Tweening;

using Velsavel.Audio;

namespace Velsavel.Application.Entities
{

    public class Character : Ball
    {
        [System.Serializable]
        public struct AudioSources
        {
            public AudioSource boost;
            public AudioSource plate;
            public AudioSource trampoline;
        }

        [System.Serializable]
        public struct AudioSourcesStates
        {
            /// <summary>
            /// Passed through Update(0.02) on each coin pickup, and its result is given to
            /// Sound.Play with the coin's audio source.
            /// </summary>
            public State coin;
        }

        [Header("Audio sources references")]
        public AudioSources audioSources;
        public AudioSourcesStates audioSourcesStates;

        [Header("Character references")]
        public Node content;
        /// <summary>
        /// Played once per landing as a short scale and fade burst; its states.create flag stops a
        /// second burst from starting while one is still running.
        /// </summary>
        public Node decoration;

        public enum EffType
        {
            NONE = 0,
            LIGHT,
            FIRE,
            TELEPORT,
            SHUI,
            SNOW,
            EffCount
        }

        public ParticleSystem fireParticles;
        public ParticleSystem linghtParticles;
        public ParticleSystem teleParticles;
        public ParticleSystem shuiParticles;
        public ParticleSystem snowParticles;
        public ParticleSystem teleFollowParticles;
        public ParticleSystem teleHitParticles;
        public TrailRenderer trail1;
        public TrailRenderer trail2;
        public UVChainLightning uvLight1;
        public UVChainLightning uvLight2;
        public UVChainLightning uvLight3;

        [Header("Character settings")]
        public double rotationDecreaseFactor;
        /// <summary>
        /// Subtracted from speed on each UpdateGame call while airborne, but never below speedMin.
        /// </summary>
        public double speedDecreaseFactor;
        public double speedStart;
        public double speedMin;

        /// <summary>
        /// Copy of the velocity taken after UpdateGame sets it, kept public for reading elsewhere.
        /// </summary>
        public Vector3 spedV;
        public double speed;
        protected double rotation;
        /// <summary>
        /// Set to 1 by a trampoline and lowered by 0.01 on each UpdateGame call. Mathf.Lerp clamps
        /// it, so it adds up to 40 forward speed, fading to none after 100 calls, and stays
        /// harmless once negative.
        /// </summary>
        protected double trampoline;
        protected bool ground;
        /// <summary>
        /// Cleared on every landing, so a trampoline's +10 speed bonus applies only if a boost was
        /// hit since the last landing; OnCreate starts it true.
        /// </summary>
        protected bool boost;
        /// <summary>
        /// Set by the finish plate; it makes UpdateGame push the ball down at -100 and makes the
        /// win transition run only once.
        /// </summary>
        bool hasEnd;
        bool hasBurn;
        /// <summary>
        /// Zero while grounded; it is set to 1 on leaving the ground and counted up by Update, and
        /// the burn starts once it passes 40.
        /// </summary>
        int flyTime;
        bool tunnel;

        /// <summary>
        /// Lets only the first danger hit change the game state.
        /// </summary>
        bool isDangerDied;

        /// <summary>
        /// Ball indices checked by UpdateTexture, in the order light, fire, teleport, water, snow;
        /// the first list containing controller.environment.index.ball decides effType.
        /// </summary>
        int[] lightIds = new int[]{ 2003, 2010, 2014, 2018, 4001, 4010, 5001, 5011 };
        int[] fireIds = new int[]{ 2005, 2015, 2022, 4002, 4009, 5002, 5006, 5007 };
        int[] teleIds = new int[]{ 2006, 2007, 2011, 2012, 2017, 2023, 4004, 5004 };
        int[] waterIds = new int[]{ 2004, 2008, 2013, 4003, 5008, 5003, 5005 };
        int[] snowIds = new int[]{ 2002, 2009, 2019, 2020, 5012, 5009, 5010 };

        /// <summary>
        /// Records the last surface kind touched: 0 start, 1 plate, 2 or 3 slope, 4 tunnel, 5 disk,
        /// 6 roller. OnLose reports it.
        /// </summary>
        int lastBlockId = 0;

        ParticleSystem followParticles;
        ParticleSystem flyParticles;
        ParticleSystem hitParticles;

        EffType  effType = EffType.NONE;

        protected override void OnCreate()
        {
            // The particle references are cleared before UpdateTexture runs, so UpdateTexture
            // stops nothing here and only activates the set for the new ball.
            base.OnCreate();
			followParticles = null;
			flyParticles = null;
			hitParticles = null;
			effType = EffType.NONE;
			hasEnd = false;
	        flyTime = 0;
	        tunnel = false;
	        isDangerDied = false;
            ground = false;
            boost = true;
            hasBurn = false;
            trail1.gameObject.SetActive(true);
            trail2.gameObject.SetActive(true);
            trampoline = 0;
            rotation = 0;
            speed = 0;
            // Puts the ball back at the origin with unit scale, undoing the shrink-to-zero tween
            // played by OnLose.
            Node_Scale.SetScale(this, 1);
            Node_Position.SetPosition(this, 0, 0, 0);
            Node_Rotation.SetRotation(this, 0, 0, 0);
            UpdateTexture();
        }

        protected override void OnDestroy()
        {
            // Stops and hides whichever effect particles UpdateTexture assigned; any left null (an
            // unmatched ball, or a non-teleport ball for follow and hit) are skipped.
            base.OnDestroy();
            if (flyParticles != null)
            {
                flyParticles.Stop();
                flyParticles.gameObject.SetActive(false);
            }
            
            if (followParticles != null) {
                followParticles.Stop();
                followParticles.gameObject.SetActive(false);
            }
            
            if (hitParticles != null) {
                hitParticles.Stop();
                hitParticles.gameObject.SetActive(false);
            }
            
        }

        protected virtual void OnCollisionEnter(Collision collision)
        {
            // Tags not listed here are ignored; DANGER only has an enter handler.
            switch (collision.gameObject.tag)
            {
                case "SLOP": OnCollisionEnterWithSlope(collision); break;
                case "TUNNEL": OnCollisionEnterWithTunnel(collision); break;
                case "DANGER": OnCollisionEnterWithDanger(collision); break;
                case "BEGIN": OnCollisionEnterWithBegin(collision); break;
	            case "DISK": OnCollisionEnterWithDisk(collision); break;
                case "ROLLER": OnCollisionEnterWithRoller(collision); break;
            }
        }
        protected virtual void OnCollisionExit(Collision collision)
        {
            switch (collision.gameObject.tag)
            {
                case "SLOP": OnCollisionExitWithSlope(collision); break;
                case "TUNNEL": OnCollisionExitWithTunnel(collision); break;
                case "BEGIN": OnCollisionExitWithBegin(collision); break;
	            case "DISK": OnCollisionExitWithDisk(collision); break;
                case "ROLLER": OnCollisionExitWithRoller(collision); break;
            }
        }
        protected virtual void OnCollisionStay(Collision collision)
        {
            switch (collision.gameObject.tag)
            {
                case "ROLLER": OnCollisionStayWithRoller(collision); break;
            }
        }
        protected virtual void OnTriggerEnter(Collider collider)
        {
            switch (collider.gameObject.tag)
            {
                // Each handler receives the component it expects, fetched from the collider's
                // object.
                case "PLATE": OnTriggerEnterWithPlate(collider, collider.gameObject.GetComponent<Plate>()); break;
                case "FINISH": OnTriggerEnterWithFinishPlate(collider, collider.gameObject.GetComponent<FinishPlate>()); break;
                case "TRAMPOLINE": OnTriggerEnterWithTrampoline(collider, collider.gameObject.GetComponent<Trampoline>()); break;
                case "BOOST": OnTriggerEnterWithBoost(collider, collider.gameObject.GetComponent<Boost>()); break;
                case "COIN": OnTriggerEnterWithCoin(collider, collider.gameObject.GetComponent<Coin>()); break;
            }
        }
        protected virtual void OnTriggerExit(Collider collider)
        {
            switch (collider.gameObject.tag)
            {
                case "PLATE": OnTriggerExitWithPlate(collider, collider.gameObject.GetComponent<Plate>()); break;
                case "FINISH": OnTriggerExitWithFinishPlate(collider, collider.gameObject.GetComponent<FinishPlate>()); break;
                case "JUMP": OnTriggerExitWithJump(collider); break;
            }
        }

        protected virtual void OnCollisionEnterWithBegin(Collision collision) {
            lastBlockId = 0;
            this.speed = 5;
        }
        protected virtual void OnCollisionEnterWithDanger(Collision collision)
        {
            // Further danger contacts after the first return at once, so the win or lose state
            // change happens only once.
            if (isDangerDied) return;
            isDangerDied = true;
            AdsManager.Instance.UmEvent(AdsManager.DANGER_LOSE, string.Empty + controller.counter.values.level);
            // Counts as a win if the current z plus the revive offset reaches the level distance,
            // e.g. z 950 + offset 50 against distance 1000 gives GAMEWIN; anything shorter gives
            // LOSE.
            if (Node_Position.GetPositionZ(this)+controller.counter.values.characterRevivePositionZ >= controller.counter.values.levelDistance) {
                controller.ChangeState(Controller.State.GAMEWIN);
            } else {
                controller.ChangeState(Controller.State.LOSE);
            }
        }
        protected virtual void OnCollisionEnterWithSlope(Collision collision)
        {
        	// Slopes whose leng is above 71 are reported as block 3, shorter ones as block 2.
        	if (collision.gameObject.transform.parent.GetComponent<Slope>().leng > 71) {
            	lastBlockId = 3;
        	} else {
            	lastBlockId = 2;
        	}
            this.speed = 40;
            this.OnGround(true);
        }
        
	    protected virtual void OnCollisionEnterWithDisk(Collision collision) {
		    lastBlockId = 5;
		    var disk = collision.gameObject.transform.parent.GetComponent<Disk>();
		    // Converts forward speed into lift: forward velocity 40 with jumpRate 1.5 sets the
		    // vertical velocity to 60.
		    Node_Physics.SetVelocityY(this, Node_Physics.GetVelocityZ(this) * disk.jumpRate);
		    this.speed = disk.GetSpeed();
		    this.OnGround(true);
	    }
	
	    protected virtual void OnCollisionExitWithDisk(Collision collision) {
		    this.OnGround(false);
	    }
	
	    protected virtual void OnCollisionEnterWithRoller(Collision collision) {
            lastBlockId = 6;
		    var roller = collision.gameObject.transform.parent.GetComponent<Roller>();
		    this.speed = roller.GetSpeed();
		    this.OnGround(true);
		    // A strong downward velocity keeps the ball pressed onto the roller.
		    Node_Physics.SetVelocityY(this, -200);
	    }
	
        protected virtual void OnCollisionExitWithRoller(Collision collision)
        {
            this.OnGround(false);
        }
	
        protected virtual void OnTriggerExitWithJump(Collider collider)
        {
            // The forward velocity is clamped to 50–80 and then turned into upward velocity, so
            // the ball leaves the jump going straight up. For example, z 30 becomes y 50 and z 95
            // becomes y 80, with z and speed set to 0.
            var velocity = Node_Physics.GetVelocity(this);
            if (velocity.z < 50)
            {
                velocity.z = 50;
            }
            else if (velocity.z > 80)
            {
                velocity.z = 80;
            }
            velocity.y = velocity.z;
            velocity.z = 0;
            this.speed = 0;
            Node_Physics.SetVelocity(this, velocity);
            this.OnGround(false);
        }

        // 滚 停留
        protected virtual void OnCollisionStayWithRoller(Collision collision)
        {
        }

        // 斜坡de结束
        protected virtual void OnCollisionExitWithSlope(Collision collision)
        {
            this.OnGround(false);
        }
        
        protected virtual void OnCollisionExitWithBegin(Collision collision)
        {
	        // Leaving the start block also clears the tunnel flag, so UpdateGame goes back to the
	        // normal velocity branch.
	        tunnel = false;
            this.OnGround(false);
        }

        protected virtual void OnCollisionExitWithTunnelTop(Collision collision)
        {
	        tunnel = false;
            this.speed = 40;
            this.OnGround(false);
        }
        
        protected virtual void OnCollisionEnterWithTunnelTop(Collision collision)
        {
	        lastBlockId = 4;
            tunnel = true;
            this.speed = 33;
            this.OnGround(true);
        }
        
        protected virtual void OnCollisionExitWithTunnel(Collision collision)
        {
            tunnel = false;
            this.speed = 40;
            this.OnGround(false);
        }

        protected virtual void OnCollisionEnterWithTunnel(Collision collision)
        {
	        lastBlockId = 4;
	        tunnel = true;
            this.speed = 33;
            this.OnGround(true);
        }

        protected virtual void OnCollisionExitWithPlate(Collision collision)
        {
            this.OnGround(false);
        }
        protected virtual void OnTriggerEnterWithCoin(Collider collider, Coin coin)
        {
            coin.Destroy(true);
            controller.counter.OnCurrency(1);
            controller.controllers.mission.OnCurrency(1);
            Sound.Play(coin.audioSources.coin, 1, audioSourcesStates.coin.Update(0.02));
        }
        protected virtual void OnTriggerEnterWithPlate(Collider collider, Plate plate)
        {
	        lastBlockId = 1;
            // The plate is treated as 6 units wide times its X scale, with 0.1 trimmed from each
            // edge. With the plate at x 0 and scale 2, only x between -5.9 and 5.9 counts as a
            // clean landing; anything outside gets an upward velocity of 10.
            if (transform.position.x > plate.transform.position.x + 0.1 - 6 * Node_Scale.GetScaleX(plate) / 2 && transform.position.x < plate.transform.position.x - 0.1 + 6 * Node_Scale.GetScaleX(plate) / 2)
            {}
            else
            {
                Node_Physics.SetVelocityY(this, 10);
            }
            this.speed = plate.GetSpeed();
            this.OnGround(true);

            // Stops the tweens of every live plate sharing this plate's index, not only the one
            // that was touched.
            foreach (Plate element in controller.elements.plate.GetElements())
            {
                if (element.states.create && element.GetIndex() == plate.GetIndex())
                {
                    element.StopTweens();
                }
            }
            Sound.Play(audioSources.plate);
        }
        protected virtual void OnTriggerEnterWithFinishPlate(Collider collider, FinishPlate plate)
        {
            this.speed = 40;
            this.OnGround(true);
            // Speed and ground are updated on every touch, but the sound and the delayed win are
            // queued only once.
            if (this.hasEnd)
            {
                return;
            }
            this.hasEnd = true;
            Sound.Play(audioSources.plate);
            this.Sequence(
                this.Delay(1.5),
                this.Finish(() => { controller.ChangeState(Controller.State.GAMEWIN); })
            );
        }
        protected virtual void OnTriggerExitWithPlate(Collider collider, Plate plate)
        {
            this.OnGround(false);
        }
        protected virtual void OnTriggerExitWithFinishPlate(Collider collider, FinishPlate plate)
        {
            this.OnGround(false);
        }
        protected virtual void OnTriggerEnterWithTrampoline(Collider collider, Trampoline trampoline)
        {
            this.OnGround(false);
            // Adds 10 speed only when a boost was collected after the last landing, because
            // OnGround clears boost.
            if (this.boost)
            {
                this.speed += 10;
            }
            // Adds speed squared over 100 to the vertical velocity: a speed of 50 adds 25. Speed
            // is then zeroed, and forward motion comes from the trampoline factor in UpdateGame.
            Node_Physics.SetVelocity(this, Node_Physics.GetVelocityX(this), Node_Physics.GetVelocityY(this) + Mathf.Pow((float)this.speed, 2) / 100, Node_Physics.GetVelocityZ(this));
            this.trampoline = 1;
            this.speed = 0;
            // The trampoline zoom (field of view 70, then back to 60 over 2 s) is skipped while a
            // boost zoom is still running, so the wider boost zoom is not replaced.
            if (controller.cameras.main.GetTween("animation.boost") == null)
            {
                controller.cameras.main.Sequence(
                    controller.cameras.main.GetSequence().Append(
                        controller.cameras.main.SetTween(
                            controller.cameraMain.DOFieldOfView(70, 0.3f).SetEase(Ease.InSine)
                        )
                    ),
                    controller.cameras.main.GetSequence().Append(
                        controller.cameras.main.SetTween(
                            controller.cameraMain.DOFieldOfView(60, 2).SetEase(Ease.InOutSine)
                        )
                    ),
                    controller.cameras.main.Name("animation.trampoline")
                );
            }
            controller.controllers.mission.OnJump(1);
            Sound.Play(audioSources.trampoline);
        }
        protected virtual void OnTriggerEnterWithBoost(Collider collider, Boost boost)
        {
            this.speed += 20;
            this.boost = true;
            // Any running camera tween is stopped first, so the boost zoom (80, then back to 60
            // over 5 s) always takes over.
            controller.cameras.main.StopTweens();
            controller.cameras.main.Sequence(
                controller.cameras.main.GetSequence().Append(
                    controller.cameras.main.SetTween(
                        controller.cameraMain.DOFieldOfView(80, 0.3f).SetEase(Ease.InSine)
                    )
                ),
                controller.cameras.main.GetSequence().Append(
                    controller.cameras.main.SetTween(
                        controller.cameraMain.DOFieldOfView(60, 5).SetEase(Ease.InOutSine)
                    )
                ),
                controller.cameras.main.Name("animation.boost")
            );
            controller.controllers.mission.OnBoost(1);
            Sound.Play(audioSources.boost);
        }
        protected virtual void OnGround(bool ground)
        {
            this.ground = ground;
	        // Any change of ground state resets the airborne frame count, and ends a running burn
	        // with its landing effect.
	        this.StopFlyBurn();
            if (this.ground)
            {
                this.boost = false;
                if (!this.decoration.states.create)
                {
                    this.decoration.Create();
                    Node_Scale.SetScale(this.decoration, 0.2);
                    Node_Color.SetFade(this.decoration, 1);
                    this.decoration.Spawn(
                        this.decoration.Sequence(
                            Tweener_Scale.Scale(this.decoration, 0.13, 2)
                        ),
                        this.decoration.Sequence(
                            Tweener_Color.Fade(this.decoration, 0.13, 0.1),
                            this.decoration.Finish(() => { this.decoration.Destroy(); })
                        )
                    );
                }
                // Every 0.05 s, in a loop named "animation", a streak decoration is attached to
                // content. It points along its drift direction: with x 0 the place is (0, -1, 0),
                // atan2 gives -90°, the rotation becomes 0, and it moves by (0, -10, 0) before
                // destroying itself. Leaving the ground stops this loop by name.
                this.Sequence(
                    this.Delay(0.05),
                    this.Finish(() => {
                        CharacterDecoration3 decoration = (CharacterDecoration3)controller.elements.characterDecoration3.Create();
                        float force = 10f;
                        Vector3 place = new Vector3(Math.Random(-0.25, 0.25), -1, 0);
                        Node_Misc.SetParent(decoration, this.content, false);
                        decoration.element.StopTweens();
                        Node_Scale.SetScale(decoration.element, 0.5, Math.Random(1, 3), 1);
                        Node_Position.SetPosition(decoration.element, 0, 0, 0.5);
                        Node_Rotation.SetRotation(decoration.element, 0, 0, Mathf.Rad2Deg * Mathf.Atan2(place.y, place.x) + 90);
                        decoration.element.Sequence(
                            Tweener_Move.MoveBy(decoration.element, 1, force * place.x, force * place.y, force * place.z),
                            decoration.element.Finish(() => { decoration.Destroy(); })
                        );
                    }),
                    Tweener_Misc.Name(this, "animation"),
                    Tweener_Misc.Loops(this)
                );
                // On landing, both zoom sequences are run at ten times speed, so the field of view
                // returns to 60 quickly.
                if (controller.cameras.main.GetTween("animation.boost") != null)
                {
                    controller.cameras.main.GetTween("animation.boost").timeScale = 10;
                }
                if (controller.cameras.main.GetTween("animation.trampoline") != null)
                {
                   controller.cameras.main.GetTween("animation.trampoline").timeScale = 10;
                }
	            
            }
	        else
	        {
	        	// Starts the airborne count that Update advances each frame.
	        	this.flyTime = 1;
	            this.StopTween("animation");
	        }
        }

        public virtual void OnMenu()
        {
            
        }
        public virtual void OnReady()
        {
            Create();
            // The ball is created but not physically simulated while waiting for the run to start.
            Node_Physics.SetSimulate(this, false);
        }
        public virtual void OnGame()
        {
            Create();
            Node_Physics.SetSimulate(this, true);
            // The start speed comes from the inspector value, and rotation is given an initial 20
            // so the ball spins from the first frame.
            this.speed = this.speedStart;
	        this.rotation = 20;
            controller.cameras.main.Sequence(
                controller.cameras.main.GetSequence().Append(
                    controller.cameras.main.SetTween(
                        controller.cameraMain.DOFieldOfView(60, 1.5f).SetEase(Ease.OutSine)
                    )
                )
            );
        }
        public virtual void OnLose()
        {
            Vibration.Vibrate(Vibration.Style.HEAVY);
            // The last surface kind touched is sent with the lose event.
            AdsManager.Instance.UmEvent(AdsManager.LOSE_LAST_BLOCK, string.Empty + lastBlockId);
            this.Sequence(
                Tweener_Scale.Scale(this, 0.1f, 0),
                this.Finish(() => { Destroy(); })
            );
        }
        public virtual bool GetBoost()
        {
            return this.boost;
        }
        protected virtual void UpdateTexture()
        {
            // The texture path is built from the current ball index, and the same index then picks
            // the particle effects.
            Node_Misc.SetTexture(this, "Balls/" + controller.environment.index.ball);

			// Stops the previous effect set before a new one is chosen, so two sets never play
			// together.
			if (flyParticles != null)
	        {
		        flyParticles.Stop();
		        flyParticles.gameObject.SetActive(false);
	        }

	        if (followParticles != null) {
		        followParticles.Stop();
		        followParticles.gameObject.SetActive(false);
	        }

	        if (hitParticles != null) {
		        hitParticles.Stop();
		        hitParticles.gameObject.SetActive(false);
	        }

	        var isFound = false;

	        foreach (var id in this.lightIds) {
		        if (id == controller.environment.index.ball) {
			        effType = EffType.LIGHT;
			        flyParticles = linghtParticles;
			        flyParticles.gameObject.SetActive(true);
			        
			        isFound = true;
			        break;
		        }
	        }

	        if (!isFound) {
		        foreach (var id in this.fireIds) {
			        if (id == controller.environment.index.ball) {
				        effType = EffType.FIRE;
				        flyParticles = fireParticles;
				        flyParticles.gameObject.SetActive(true);
				        
				        isFound = true;
				        break;
			        }
		        }
	        }

	        if (!isFound) {
		        foreach (var id in this.teleIds) {
			        if (id == controller.environment.index.ball) {
				        effType = EffType.TELEPORT;
				        flyParticles = teleParticles;
				        flyParticles.gameObject.SetActive(true);
				        
				        // Teleport balls also use follow and hit particles; the follow particles
				        // start playing at once, and the hit particles play on landing after a
				        // burn.
				        followParticles = teleFollowParticles;
				        followParticles.gameObject.SetActive(true);
				        hitParticles = teleHitParticles;
				        hitParticles.gameObject.SetActive(true);
						followParticles.Play(true);
				        
				        isFound = true;
				        break;
			        }
		        }
	        }

	        // If no list matches, effType and the particle references keep their earlier values;
	        // after OnCreate these are NONE and null, so burning only toggles hasBurn.
	        if (!isFound) {
		        foreach (var id in this.waterIds) {
			        if (id == controller.environment.index.ball) {
				        effType = EffType.SHUI;
				        flyParticles = shuiParticles;
				        flyParticles.gameObject.SetActive(true);
				        
				        isFound = true;
				        break;
			        }
		        }
	        }

	        if (!isFound) {
		        foreach (var id in this.snowIds) {
			        if (id == controller.environment.index.ball) {
				        effType = EffType.SNOW;
				        flyParticles = snowParticles;
				        flyParticles.gameObject.SetActive(true);
				        
				        isFound = true;
				        break;
			        }
		        }
	        }

        }
        public virtual void UpdateMenu()
        {
           
        }
        public virtual void UpdateGame()
        {
	        // The finish flag takes priority over the tunnel flag. Both replace the vertical
	        // velocity with a fixed downward value; otherwise the vertical velocity gets an extra
	        // -0.01 scaled by the trampoline factor.
	        if (this.hasEnd) {
		        Node_Physics.SetVelocity(this, Node_Physics.GetVelocityX(this), -100, this.speed);
	        } else if (tunnel) {
		        Node_Physics.SetVelocity(this, Node_Physics.GetVelocityX(this), -40, this.speed);
	        } else {
		        Node_Physics.SetVelocity(this, Node_Physics.GetVelocityX(this), Node_Physics.GetVelocityY(this) + Mathf.Lerp(0, -0.01f, (float)this.trampoline), this.speed + Mathf.Lerp(0, 40f, (float)this.trampoline));
	        }
	        this.spedV = Node_Physics.GetVelocity(this);
	        
            // Falls by 0.01 on each call with no lower bound; the Lerp clamp keeps negative values
            // from having any effect.
            this.trampoline -= 0.01;
            // Spin follows forward velocity, so faster movement spins the ball faster in
            // UpdateRotation.
            this.rotation = Node_Physics.GetVelocityZ(this);
            if (this.ground)
            {
            }
            else
            {
                // Speed fades only while airborne: speed 40, factor 0.5 and minimum 20 give 39.5,
                // and the speed never drops below 20.
                this.speed = Mathf.Max((float)speedMin, (float)(this.speed - this.speedDecreaseFactor));
            }
            // Falling more than 30 units below the generator's plate position ends the run, using
            // the same win or lose distance test as a danger hit.
            if (Node_Position.GetPositionY(this) < controller.generator.components.plate.position.y - 30)
            {
                if (Node_Position.GetPositionZ(this)+controller.counter.values.characterRevivePositionZ >= controller.counter.values.levelDistance) {
                    controller.ChangeState(Controller.State.GAMEWIN);
                } else {
                    controller.ChangeState(Controller.State.LOSE);
                }
            }
        }
        protected virtual void UpdateRotation()
        {
            // Rotates about the world X axis through the ball's centre by the current rotation in
            // degrees; negative values give no rotation.
            this.transform.RotateAround(this.transform.position, new Vector3(1, 0, 0), Mathf.Max(0, (float)this.rotation));
            this.rotation -= this.rotationDecreaseFactor;
        }
        protected virtual void UpdateContent()
        {
            Node_Position.SetPosition(content, this.transform.position.x, this.transform.position.y, this.transform.position.z);
        }
        protected override void Update()
        {
            base.Update();
            // While paused, the spin, the content following and the airborne count all stop.
            if (this.pause.state)
            {
                return;
            }
            this.UpdateRotation();
            this.UpdateContent();
            if (this.flyTime > 0)
            {
                this.flyTime += 1;
                // The count starts at 1 and advances once per frame, so the burn begins on the
                // frame it passes 40; hasBurn keeps StartBurn from acting more than once.
                if (this.flyTime > 40)
                {
                    StartBurn();
                }
            }
        }
        
	    public virtual void StartBurn()
	    {
		    if (!hasBurn)
		    {
			    this.hasBurn = true;
			    if (flyParticles != null)
			    {
				    flyParticles.Play();

				    // The trails are hidden only when a fly effect exists, so balls without an
				    // effect keep their trails while airborne.
				    trail1.gameObject.SetActive(false);
				    trail2.gameObject.SetActive(false);
			    }
		    }
	    }
	    
	    public virtual void StopFlyBurn()
	    {
		    flyTime = 0;

		    // Only a burn that actually started gets a landing effect: lightning for the light
		    // type and hit particles for the teleport type. The trails are also shown again.
		    if (this.hasBurn)
		    {
			    if (effType == EffType.LIGHT) {
				    uvLight1.StartLight(transform);
				    uvLight2.StartLight(transform);
				    uvLight3.StartLight(transform);
			    }

			    this.hasBurn = false;
			    if (flyParticles != null)
				    flyParticles.Stop();

			    if (hitParticles != null)
				    hitParticles.Play(true);

			    trail1.gameObject.SetActive(true);
			    trail2.gameObject.SetActive(true);
		    }
	    }
    }
}
