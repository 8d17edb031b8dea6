/*
 * Holds the values of one run (score, currency, level, level distance, revive position, colour
 * index) and keeps best score, currency and level in Storage. The controller's state handlers
 * either reset or save these values, depending on the state the game came from. Reset reloads the
 * stored values, so any handler that must keep progress calls Save first, as OnMenu does. OnScore
 * and OnCurrency change the values and then call UpdateData, which writes the currency text and
 * refreshes the game screen.
 */
using UnityEngine;
using Velsavel.Application.Entities;

namespace Velsavel.Application
{
    public class BcData: Entity
    {
        [System.Serializable]
        public struct Texts
        {
            public Velsavel.Entities.Text currency;
            public Velsavel.Entities.Text time;
        }

        /// <summary>
        /// update marks that a new best was reached since the last Reset; OnScore uses it to call
        /// OnBest only once per run, and Save uploads the best score only while it is set.
        /// </summary>
        public struct Score
        {
            public int current;
            public int best;
            public bool update;
        }

        public struct Values
        {
            public Score score;
            public int time;
            public int games;
            public int currency;
            public int level;
            /// <summary>
            /// Set by AddCharacterReviveDistance and cleared to 0 by Reset and OnWin.
            /// </summary>
            public float characterRevivePositionZ;
            /// <summary>
            /// Worked out in Reset from the level and the game type.
            /// </summary>
            public float levelDistance;
            public float newBallNotifyTime;
            public bool needShowIntAd;
            public int colorIndex;
        }

        public enum GameType
        {
            NORMAL, ENDLESS
        }

        [HideInInspector]
        public GameType gameType = GameType.NORMAL;
        [HideInInspector]
        public Values values;
        /// <summary>
        /// reset and resetTime count the revives in the current run; they are cleared when the game
        /// is entered from MENU or FINISH, and again on a win.
        /// </summary>
        [HideInInspector]
        public bool reset = false;
        [HideInInspector]
        public int resetTime = 0;
        [HideInInspector]
        public bool isGameWin = false;
        [Header("Game references")]
        public Node currency;
        public Texts texts;
        protected override void OnStart()
        {
            this.Reset();
            // Sets the new-ball notice time 120 seconds of game time ahead, in the values of
            // controller.counter.
            this.controller.counter.values.newBallNotifyTime = Time.time + 120;
            values.colorIndex = 0;
        }
        public virtual void OnMenu()
        {
            this.Save();
            this.Reset();
        }
        public virtual void OnGame()
        {
            // A revive skips Reset, so the run continues with its current score and revive
            // position.
            if (this.controller.previous == Controller.State.MENU ||
               this.controller.previous == Controller.State.FINISH) {
                this.Reset();
            }

            switch (this.controller.previous) {
                case Controller.State.MENU:
                case Controller.State.FINISH:
                    reset = false;
                    resetTime = 0;
                    break;
                case Controller.State.REVIVE:
                    this.reset = true;
                    this.resetTime++;
                    break;

            }
            
        }
        public virtual void OnFinish()
        {
            this.Save();
        }

        public virtual void OnRevive()
        {
            this.Save();
        }
        /// <summary>
        /// Points count only in the GAME state. The current score rises first, then OnBest runs if
        /// the score passes the stored best, then best is raised to match. Example: best 10 and
        /// current 10, plus 1 gives 11 &gt; 10, so OnBest runs and sets update, and later points no
        /// longer call it.
        /// </summary>
        public virtual void OnScore(int value = 1)
        {
            if (this.controller.state == Controller.State.GAME) {
                values.score.current += value;
                if (values.score.update == false) {
                    if (values.score.current > values.score.best) {
                        this.OnBest();
                    }
                }
                values.score.best = Mathf.Max(values.score.current, values.score.best);
                this.UpdateData();
                this.controller.controllers.mission.OnScore(value);
            }
        }
        public virtual void OnCurrency(int value = 1)
        {
            values.currency += value;
            // Plays a two-step scale tween on the currency node, easing out and then in, as
            // feedback for the pickup.
            this.currency.
                Sequence(
                    this.currency.Scale(0.1f, 1.1f).SetEase(DG.Tweening.Ease.OutSine),
                    this.currency.Scale(0.1f, 1.0f).SetEase(DG.Tweening.Ease.InSine)
                );
            this.UpdateData();
        }

        public virtual void OnTimeStart()
        {
        }

        public virtual void OnTimeFinish()
        {
        }

        /// <summary>
        /// Reports the lost level, ends the timer and removes the time text, then saves without
        /// advancing the level.
        /// </summary>
        public virtual void OnLose()
        {
            AdsManager.Instance.UmEvent(AdsManager.GAME_LOSS, "" +
                values.level);
            this.OnTimeFinish();
            this.texts.time.Destroy(true);
          
            this.Save();
        }

        public virtual void OnWin()
        {
            AdsManager.Instance.UmEvent(AdsManager.GAME_WIN, "" +
                values.level);
            this.isGameWin = true;
            this.OnTimeFinish();
            this.texts.time.Destroy(true);

            // Moves to the next level and clears the revive state. colorIndex cycles through 0 to
            // 3 (3 becomes 0). Save then stores the new level.
            values.level++;
            values.characterRevivePositionZ = 0;
            reset = false;
            resetTime = 0;
            values.colorIndex = (values.colorIndex + 1) % 4;
           
            this.Save();
        }

        /// <summary>
        /// OnScore calls this before raising best. With a stored best of 0, the first point gives
        /// current 1 &gt; 0 while best is still 0, so the environment effect is skipped.
        /// </summary>
        protected virtual void OnBest()
        {
            values.score.update = true;
            if (values.score.best > 0) {
                this.controller.environment.OnBest();
            }
        }

        public virtual void Reset()
        {
            this.isGameWin = false;
            values.needShowIntAd = true;
         
            values.score.update = false;
            values.score.current = 0;

            // Reading from Storage drops any values that were not saved.
            values.score.best = Storage.GetInt("values.score.best");
            values.currency = Storage.GetInt("values.currency");
            values.level = Storage.GetInt("values.level");
            // Keeps the level at 1 or more, so the square root below is at least 1.
            if (values.level <= 0) values.level = 1;
            values.characterRevivePositionZ = 0;
            if (gameType == GameType.NORMAL) {
                // Distance grows with the square root of the level: level 1 gives 1000, level 4
                // gives 1000 + 1*400 = 1400, and level 9 gives 1800.
                var level = Mathf.Sqrt(values.level);
                values.levelDistance = 1000 + ((level - 1) * 400);
            }
            else {
                // Endless mode uses a distance that a run is not expected to reach.
                values.levelDistance = 90000000;
            }
            

            this.UpdateData();
        }

        public virtual void AddCharacterReviveDistance(float dis)
        {
            // The revive point is placed 50 units before the given distance.
            values.characterRevivePositionZ = dis - 50;
        }

        public virtual void Save()
        {
            Storage.SetInt("values.score.best", values.score.best);
            Storage.SetInt("values.currency", values.currency);
            Storage.SetInt("values.level", values.level);
            if (values.score.update == true) {
                AdsManager.Instance.UploadScore(0, values.score.best);
            }
            Storage.Save(); 
        }

        /// <summary>
        /// Adds one point for each call. Time goes up only once it is already positive, so a time
        /// of 0 stays 0.
        /// </summary>
        public virtual void UpdateGame()
        {
            this.OnScore(1);
            if (this.values.time > 0) {
                this.values.time++; 
            }
            this.UpdateData();
        }
        public virtual void UpdateData()
        {
            this.texts.currency.SetData(this.values.currency);
            this.controller.screens.game.UpdateData();
        }
    }

}
