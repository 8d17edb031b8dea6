/*
 * Stores shop items and generated missions in key-value storage, and drives two menu buttons: a
 * timed gift and a social reward. Item keeps one selected entry per item type and saves its fields
 * under keys built from its type and index. Mission creates a random goal the first time its index
 * is loaded. It adds in-game progress to a banked total, and after each finished game it either
 * banks that progress or wipes it. PresentButton moves a gift through a stored schedule of waits,
 * and SocialButton grants a reward once, recorded under its index key.
 */
using Velsavel.Audio;
using Velsavel.Entities;
using DG.Tweening;
using UnityEngine;

namespace Velsavel.Application.Misc
{
	/// <summary>
	/// A store entry whose state, missions and video counters are saved under keys of the form
	/// "store.element.{type}.{index}", so two items must not share both type and index.
	/// </summary>
	[System.Serializable]
	public class Item
	{
		public enum State
		{
			NONE,
			NORMAL,
			SELECTED,
			LOCKED
		}

		public enum Type
		{
			NONE,
			BALL,
			PLATE
		}

		public enum Action
		{
			NONE,
			RANDOM,
			FACEBOOK,
			INSTAGRAM,
			TWITTER,
			YOUTUBE
		}

		public enum Category
		{
			NONE,
			SOCIAL,
			CURRENCY,
			FLAG,
			VIDEO,
			MISSION
		}

		public State state;
		public Action action;
		public Category category;
		public Type type;
		public int index;
		public int price;
		public int missions;
		public int video;

		/// <summary>
		/// Sets the new state. Selecting an item walks every item returned by the store's GetTypes
		/// and demotes any other SELECTED item of the same type to NORMAL, so at most one item per
		/// type stays selected. Those nested calls pass recursive=true so they write their keys
		/// without flushing; this call's own Save then flushes once, unless the caller passed
		/// recursive=true as well.
		/// </summary>
		public virtual void ChangeState(Application.Controller controller, State state, bool recursive = false)
		{
			this.state = state;

			switch (this.state)
			{
				case State.SELECTED:
				{
					foreach (var types in controller.controllers.store.GetTypes())
					{
						foreach (var items in types)
						{
							foreach (var item in items)
							{
								if (item.type == this.type)
								{
									switch (item.state)
									{
										case State.SELECTED:
										{
											// This item is already SELECTED at this point, so
											// without this check it would demote itself.
											if (item != this)
											{
												item.ChangeState(controller, State.NORMAL, true);
											}

											break;
										}
									}
								}
							}
						}
					}

					break;
				}
			}

			this.Save(recursive);
		}

		public virtual void Reset()
		{
			// A missing key reads as 0, which is State.NONE, so an item that was never saved keeps
			// its serialized values.
			var state = (State)Storage.GetInt(string.Format("store.element.{0}.{1}.state", (int)this.type, this.index), 0);
			var missions = Storage.GetInt(string.Format("store.element.{0}.{1}.missions", (int)this.type, this.index), 0);
			var video = Storage.GetInt(string.Format("store.element.{0}.{1}.video", (int)this.type, this.index), 0);

			if ((int)state > 0)
			{
				this.state = state;
				this.missions = missions;
				this.video = video;
			}
		}

		/// <summary>
		/// Writes all three fields. With recursive=true the Storage.Save flush is left to the outer
		/// caller.
		/// </summary>
		public virtual void Save(bool recursive = false)
		{
			Storage.SetInt(string.Format("store.element.{0}.{1}.state", (int)this.type, this.index), (int)this.state);
			Storage.SetInt(string.Format("store.element.{0}.{1}.missions", (int)this.type, this.index), this.missions);
			Storage.SetInt(string.Format("store.element.{0}.{1}.video", (int)this.type, this.index), this.video);

			if (recursive == false)
			{
				Storage.Save();
			}
		}
	}


	/// <summary>
	/// Tracks one goal. Progress from earlier games is kept in values.start, and progress from the
	/// current game in values.current. The mission completes once start + current reaches
	/// values.complete.
	/// </summary>
	public class Mission
	{
		public enum State
		{
			NONE,
			NORMAL,
			COMPLETE
		}

		public enum Type
		{
			NONE,
			GAMES,
			CURRENCY,
			SCORE,
			JUMP,
			BOOST
		}

		public enum Behaviour
		{
			NONE,
			GAMES,
			PROGRESSIVE,
			ONCE
		}

		/// <summary>
		/// The goal's numbers: games is the window of games for GAMES behaviour, plays counts
		/// finished games in that window, attempts counts every finish, and currency is a multiple
		/// of 10 drawn at creation.
		/// </summary>
		public struct Values
		{
			public int start;
			public int complete;
			public int current;

			public int games;
			public int plays;
			public int attempts;

			public int currency;
		}

		public Behaviour behaviour;
		public Values values;
		public State state;
		public Type type;
		public int index;
		public int games;
		public int currency;
		public bool reset;

		public Application.Controller controller;

		/// <summary>
		/// Load either restores the saved mission for this index or creates a new one and saves it,
		/// so a mission is persisted as soon as it is constructed.
		/// </summary>
		public Mission(Application.Controller controller, int index)
		{
			this.controller = controller;
			this.index = index;

			Load();
		}

		protected virtual void OnNormal()
		{
		}

		/// <summary>
		/// Tells the environment about the completion, then banks the progress through Fix, which
		/// also saves.
		/// </summary>
		protected virtual void OnComplete()
		{
			this.controller.environment.OnMissionComplete();

			this.Fix();
		}

		public virtual void OnMenu()
		{
		}

		/// <summary>
		/// Banks leftover progress at game start. A GAMES-type mission then counts the new game as
		/// one unit: with complete 2 and start 1, Update(1) makes 1 + 1 &gt;= 2, and the mission
		/// completes.
		/// </summary>
		public virtual void OnGame()
		{
			this.values.start += this.values.current;
			this.values.current = 0;

			switch (this.type)
			{
				case Type.GAMES:
				{
					this.Update(1);

					break;
				}
			}
		}

		/// <summary>
		/// Runs only when the controller was in one of the listed in-game states before. The state
		/// is read on entry, so a mission completed during the game takes the COMPLETE branch and
		/// only banks its progress.
		/// </summary>
		public virtual void OnFinish()
		{
			switch (this.controller.previous)
			{
				case Application.Controller.State.LOSE:
				case Application.Controller.State.GAME:
				case Application.Controller.State.REVIVE:
				case Application.Controller.State.PROMOTION:
				{
					switch (this.state)
					{
						case State.NORMAL:
						{
							this.values.plays++;
							this.values.attempts++;

							// The delayed callback reads reset when it fires, 0.1 seconds later,
							// so the flag set just below for GAMES behaviour is already visible to
							// it.
							this.controller.Sequence(this.controller.Delay(0.1), this.controller.Finish(() =>
							{
								if (this.reset == true)
								{
									this.Reset();
								}
								else
								{
									this.Fix();
								}
							}));

							switch (this.behaviour)
							{
								case Behaviour.GAMES:
								{
									// Once the window of games is used up, progress is banked now,
									// and the delayed callback then wipes it. Example: with games
									// 3, the third finish makes plays 3 >= 3, so reset is set and
									// the callback's Reset zeroes start, current and plays.
									if (this.values.plays >= this.values.games)
									{
										this.reset = true;
										this.Fix();
									}

									break;
								}
							}

							this.Save();

							break;
						}

						case State.COMPLETE:
						{
							this.controller.Sequence(this.controller.Delay(0.1), this.controller.Finish(() =>
							{
								this.Fix();
							}));

							break;
						}
					}

					break;
				}
			}
		}

		public virtual void OnCurrency(int value)
		{
			switch (this.type)
			{
				case Type.CURRENCY:
				{
					this.Update(value);

					break;
				}
			}
		}

		public virtual void OnScore(int value)
		{
			switch (this.type)
			{
				case Type.SCORE:
				{
					this.Update(value);

					break;
				}
			}
		}

		public virtual void OnJump(int value)
		{
			switch (this.type)
			{
				case Type.JUMP:
				{
					this.Update(value);

					break;
				}
			}
		}

		public virtual void OnBoost(int value)
		{
			switch (this.type)
			{
				case Type.BOOST:
				{
					this.Update(value);

					break;
				}
			}
		}

		public virtual int GetIndex()
		{
			return this.index;
		}

		/// <summary>
		/// Builds a localized text whose template key is the English wording. For GAMES behaviour
		/// it shows the full window while a reset is pending, after completion or before any play,
		/// and otherwise shows games - plays left: games 3 with plays 1 reads "(2 GAMES LEFT)". The
		/// "S" suffix appears when the count is not 1. Combinations without a branch, such as ONCE
		/// behaviour, give an empty string.
		/// </summary>
		public virtual string GetDescription()
		{
			var complete = this.values.complete;
			var games = this.values.games;
			var left = this.values.games - this.values.plays;

			switch (this.type)
			{
				case Type.GAMES:
				{
					return string.Format(I18NManager.Instance.GetValue("PLAY {0} GAMES"), complete);
				}

				case Type.CURRENCY:
				{
					switch (this.behaviour)
					{
						case Behaviour.GAMES:
						{
							if (this.reset == true || this.state == State.COMPLETE || this.values.plays == 0)
							{
								return string.Format(I18NManager.Instance.GetValue("COLLECT {0} GEMS IN {1} GAME{2}"), complete, games, games != 1 ? "S" : string.Empty);
							}
							else
							{
								return string.Format(I18NManager.Instance.GetValue("COLLECT {0} GEMS ({1} GAME{2} LEFT)"), complete, left, left != 1 ? "S" : string.Empty);
							}
						}

						case Behaviour.PROGRESSIVE:
						{
							return string.Format(I18NManager.Instance.GetValue("COLLECT {0} GEMS"), complete);
						}
					}

					break;
				}

				case Type.SCORE:
				{
					switch (this.behaviour)
					{
						case Behaviour.GAMES:
						{
							if (this.reset == true || this.state == State.COMPLETE || this.values.plays == 0)
							{
								return string.Format(I18NManager.Instance.GetValue("GET {0} POINTS IN {1} GAME{2}"), complete, games, games != 1 ? "S" : string.Empty);
							}
							else
							{
								return string.Format(I18NManager.Instance.GetValue("GET {0} POINTS ({1} GAME{2} LEFT)"), complete, left, left != 1 ? "S" : string.Empty);
							}
						}

						case Behaviour.PROGRESSIVE:
						{
							return string.Format(I18NManager.Instance.GetValue("GET {0} POINTS"), complete);
						}
					}

					break;
				}

				case Type.JUMP:
				{
					switch (this.behaviour)
					{
						case Behaviour.GAMES:
						{
							if (this.reset == true || this.state == State.COMPLETE || this.values.plays == 0)
							{
								return string.Format(I18NManager.Instance.GetValue("JUMP {0} TIMES IN {1} GAME{2}"), complete, games, games != 1 ? "S" : string.Empty);
							}
							else
							{
								return string.Format(I18NManager.Instance.GetValue("JUMP {0} TIMES ({1} GAME{2} LEFT)"), complete, left, left != 1 ? "S" : string.Empty);
							}
						}

						case Behaviour.PROGRESSIVE:
						{
							return string.Format(I18NManager.Instance.GetValue("JUMP {0} TIMES"), complete);
						}
					}

					break;
				}

				case Type.BOOST:
				{
					switch (this.behaviour)
					{
						case Behaviour.GAMES:
						{
							if (this.reset == true || this.state == State.COMPLETE || this.values.plays == 0)
							{
								return string.Format(I18NManager.Instance.GetValue("TAKE BOOST {0} TIMES IN {1} GAME{2}"), complete, games, games != 1 ? "S" : string.Empty);
							}
							else
							{
								return string.Format(I18NManager.Instance.GetValue("TAKE BOOST {0} TIMES ({1} GAME{2} LEFT)"), complete, left, left != 1 ? "S" : string.Empty);
							}
						}

						case Behaviour.PROGRESSIVE:
						{
							return string.Format(I18NManager.Instance.GetValue("TAKE BOOST {0} TIMES"), complete);
						}
					}

					break;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// The equality check makes OnNormal and OnComplete fire only on a real transition, so
		/// completion is announced once.
		/// </summary>
		protected virtual void ChangeState(State state)
		{
			if (this.state != state)
			{
				this.state = state;

				switch (this.state)
				{
					case State.NORMAL:
					{
						this.OnNormal();

						break;
					}

					case State.COMPLETE:
					{
						this.OnComplete();

						break;
					}
				}
			}
		}

		/// <summary>
		/// Moves the current game's progress into the banked total and saves it, so the sum start +
		/// current does not change.
		/// </summary>
		protected virtual void Fix()
		{
			this.values.start += this.values.current;
			this.values.current = 0;

			this.Save();
		}

		/// <summary>
		/// Clears the pending flag and all progress within the window. attempts, complete and games
		/// stay as they are, so the same goal starts over.
		/// </summary>
		protected virtual void Reset()
		{
			this.reset = false;

			this.values.start = 0;
			this.values.current = 0;
			this.values.plays = 0;

			this.Save();
		}

		/// <summary>
		/// Create returns true only for an index that has never been saved, and then the new
		/// mission is written out. The reset flag is not stored, so it starts false on every load.
		/// </summary>
		protected virtual void Load()
		{
			if (this.Create() == false)
			{
				this.reset = false;

				this.behaviour = (Behaviour)Storage.GetInt(string.Format("missions.{0}.behaviour", this.index), (int)Behaviour.NONE);
				this.state = (State)Storage.GetInt(string.Format("missions.{0}.state", this.index), (int)State.NONE);
				this.type = (Type)Storage.GetInt(string.Format("missions.{0}.type", this.index), (int)Type.NONE);
				this.values.complete = Storage.GetInt(string.Format("missions.{0}.values.complete", this.index), 0);
				this.values.start = Storage.GetInt(string.Format("missions.{0}.values.start", this.index), 0);
				this.values.games = Storage.GetInt(string.Format("missions.{0}.values.games", this.index), 0);
				this.values.plays = Storage.GetInt(string.Format("missions.{0}.values.plays", this.index), 0);
				this.values.attempts = Storage.GetInt(string.Format("missions.{0}.values.attempts", this.index), 0);
				this.values.currency = Storage.GetInt(string.Format("missions.{0}.values.currency", this.index), 0);
			}
			else
			{
				this.Save();
			}
		}

		protected virtual void Save()
		{
			// This marker is the existence flag that Create checks, so the next load restores the
			// mission instead of generating one.
			Storage.SetInt(string.Format("missions.{0}", this.index), 1);
			Storage.SetInt(string.Format("missions.{0}.behaviour", this.index), (int)this.behaviour);
			Storage.SetInt(string.Format("missions.{0}.state", this.index), (int)this.state);
			Storage.SetInt(string.Format("missions.{0}.type", this.index), (int)this.type);
			Storage.SetInt(string.Format("missions.{0}.values.complete", this.index), this.values.complete);
			Storage.SetInt(string.Format("missions.{0}.values.start", this.index), this.values.start);
			Storage.SetInt(string.Format("missions.{0}.values.games", this.index), this.values.games);
			Storage.SetInt(string.Format("missions.{0}.values.plays", this.index), this.values.plays);
			Storage.SetInt(string.Format("missions.{0}.values.attempts", this.index), this.values.attempts);
			Storage.SetInt(string.Format("missions.{0}.values.currency", this.index), this.values.currency);
			Storage.Save();
		}

		/// <summary>
		/// Generates a mission only when the "missions.{index}" marker reads 0. The type is redrawn
		/// until it differs from the types stored at index - 1 and index - 2; for the first indices
		/// those keys read as NONE unless they were written.
		/// </summary>
		protected virtual bool Create()
		{
			if (Storage.GetInt(string.Format("missions.{0}", this.index), 0) == 0)
			{
				var again = true;

				var state = State.NORMAL;
				// This first draw is always replaced inside the loop before it is used.
				var type = Math.Random(1, 5);

				while (again == true)
				{
					again = false;

					state = State.NORMAL;
					type = Math.Random(1, 5);

					if (Storage.GetInt(string.Format("missions.{0}.type", this.index - 2), (int)Type.NONE) == type)
					{
						again = true;
					}

					if (Storage.GetInt(string.Format("missions.{0}.type", this.index - 1), (int)Type.NONE) == type)
					{
						again = true;
					}
				}

				var behaviour = Behaviour.NONE;
				var currency = Math.Random(2, 5) * 10;
				var games = 0;
				var complete = 0;

				switch ((Type)type)
				{
					case Type.GAMES:
					{
						behaviour = Behaviour.PROGRESSIVE;

						// In every branch, an index below 7 picks PROGRESSIVE behaviour with a
						// small target; from index 7 on, targets widen, and the non-GAMES types
						// may use a game window instead.
						complete = (this.index >= 7 ? Math.Random(2, 6) : 2);

						break;
					}

					case Type.CURRENCY:
					{
						if (this.index < 7 || Math.Probably(50))
						{
							behaviour = Behaviour.PROGRESSIVE;

							complete = (this.index >= 7 ? Math.Random(1, 10) : Math.Random(1, 2)) * 10;
						}
						else
						{
							// Targets for a window of games scale with the number of games.
							// Example: games 3 with a draw of 2 gives complete = 2 * 5 * 3 = 30.
							behaviour = Behaviour.GAMES;

							games = Math.Random(1, 5);

							complete = Math.Random(1, 2) * 5 * games;
						}

						break;
					}

					case Type.SCORE:
					{
						if (this.index < 7 || Math.Probably(50))
						{
							behaviour = Behaviour.PROGRESSIVE;

							complete = (this.index >= 7 ? Math.Random(2, 40) : Math.Random(1, 2)) * 1000;
						}
						else
						{
							behaviour = Behaviour.GAMES;

							games = Math.Random(1, 5);

							complete = Math.Random(2, 4) * 1000 * games;
						}

						break;
					}

					case Type.JUMP:
					{
						if (this.index < 7 || Math.Probably(50))
						{
							behaviour = Behaviour.PROGRESSIVE;

							complete = this.index >= 7 ? Math.Random(20, 200) : Math.Random(10, 20);
						}
						else
						{
							behaviour = Behaviour.GAMES;

							games = Math.Random(1, 5);

							complete = Math.Random(20, 50) * games;
						}

						break;
					}

					case Type.BOOST:
					{
						if (this.index < 7 || Math.Probably(50))
						{
							behaviour = Behaviour.PROGRESSIVE;

							complete = this.index >= 7 ? Math.Random(10, 100) : Math.Random(5, 20);
						}
						else
						{
							behaviour = Behaviour.GAMES;

							games = Math.Random(1, 5);

							complete = Math.Random(5, 10) * games;
						}

						break;
					}
				}

				this.behaviour = behaviour;
				this.state = state;
				this.type = (Type)type;
				this.values.complete = complete;
				this.values.games = games;
				this.values.currency = currency;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Counts progress only while NORMAL. Example: start 40, complete 50 and a value of 12 give
		/// current 12 and a sum of 52 &gt;= 50, so ChangeState leads to OnComplete, which banks and
		/// saves. Later values are ignored.
		/// </summary>
		protected virtual void Update(int value)
		{
			switch (this.state)
			{
				case State.NORMAL:
				{
					this.values.current += value;

					if (this.values.start + this.values.current >= this.values.complete)
					{
						this.ChangeState(State.COMPLETE);
					}

					break;
				}

				case State.COMPLETE:
				{
					break;
				}
			}
		}
	}


	#region Buttons



	/// <summary>
	/// A gift that becomes claimable after a wait. The due time is the stored
	/// "present.time.current" timestamp plus the stored "present.time.elapsed" wait.
	/// </summary>
	public class PresentButton : Velsavel.Entities.Button
	{
		public enum State
		{
			NONE,
			NORMAL,
			ACTIVE
		}

		[System.Serializable]
		public struct Audio
		{
			public AudioSource active1;

			public AudioSource active2;

			public AudioSource active3;

			public AudioSource normal;
		}

		[Header("Entity references")]
		public Application.Controller controller;

		[Header("Button references")]
		public Velsavel.Entities.Text text1;

		public Velsavel.Entities.Text text2;

		[Header("PresentButton audio references")]
		public Audio audio;

		protected State state;

		/// <summary>
		/// For a fresh button, a due time of 0 or less means no wait has been scheduled yet, so the
		/// first one is started. A past positive due time means the gift is ready. When the state
		/// is already set, the matching animation is replayed directly, because ChangeState ignores
		/// a repeat of the same state.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();

			switch (this.state)
			{
				case State.NONE:
				{
					if (this.GetTime() < Times.Now())
					{
						if (this.GetTime() <= 0)
						{
							this.ChangeTime();

							this.ChangeState(State.NORMAL);
						}
						else
						{
							this.ChangeState(State.ACTIVE);
						}
					}
					else
					{
						this.ChangeState(State.NORMAL);
					}

					break;
				}

				case State.ACTIVE:
				{
					this.OnActive();

					break;
				}

				case State.NORMAL:
				{
					this.OnNormal();

					break;
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		protected virtual void OnNormal()
		{
			this.StopTweens();

			// Brings the button back to full scale, colour and opacity, since OnActive leaves it
			// in the middle of a pulsing loop.
			this.Spawn(this.Sequence(this.Scale(0.2, 1.0)), this.Sequence(this.Color(0.2, 1.0, 1.0, 1.0, 1.0)), this.Sequence(this.Fade(0.2, 1.0)));

			this.text1.Create();
			this.text1.SetScale(0.0);
			this.text1.SetFade(0.0);

			// The countdown text is created at zero scale and opacity and grows in after 0.2
			// seconds, while the "ready" text shrinks out and is destroyed.
			this.text1.Spawn(this.text1.Sequence(this.text1.Delay(0.2), this.text1.Scale(0.2, 1.0).SetEase(Ease.InOutSine)), this.text1.Sequence(this.text1.Delay(0.2), this.text1.Fade(0.2, 1.0).SetEase(Ease.InOutSine)));

			this.text2.Spawn(this.text2.Sequence(this.text2.Scale(0.2, 0.0).SetEase(Ease.InOutSine)), this.text2.Sequence(this.text2.Fade(0.2, 0.0).SetEase(Ease.InOutSine), this.text2.Finish(() =>
			{
				this.text2.Destroy();
			})));
		}

		protected virtual void OnActive()
		{
			this.SetScale(1.0);
			this.SetColor(1.0, 1.0, 1.0, 1.0);

			// A looping pulse of three bumps to 1.3 scale, followed by a 2-second pause. Vibration
			// and sound play only while the controller is in its FINISH state; the fade loop
			// beside it keeps the same timing.
			this.Spawn(this.Sequence(this.Scale(0.1, 1.3), this.Finish(() =>
			{
				if (this.controller.state == Application.Controller.State.FINISH)
				{
					Vibration.Vibrate(Vibration.Style.NO);

					Sound.Play(this.audio.active1);
				}
			}), this.Scale(0.1, 1.0), this.Scale(0.1, 1.3), this.Finish(() =>
			{
				if (this.controller.state == Application.Controller.State.FINISH)
				{
					Vibration.Vibrate(Vibration.Style.SIMPLE);

					Sound.Play(this.audio.active2);
				}
			}), this.Scale(0.1, 1.0), this.Scale(0.1, 1.3), this.Finish(() =>
			{
				if (this.controller.state == Application.Controller.State.FINISH)
				{
					Vibration.Vibrate(Vibration.Style.DOUBLE);

					Sound.Play(this.audio.active3);
				}
			}), this.Scale(0.1, 1.0), this.Delay(2.0), this.Loops()), this.Sequence(this.Fade(0.1, 0.5), this.Fade(0.1, 1.0), this.Fade(0.1, 0.5), this.Fade(0.1, 1.0), this.Fade(0.1, 0.5), this.Fade(0.1, 1.0), this.Delay(2.0), this.Loops()));

			this.text2.Create();
			this.text2.SetScale(0.0);
			this.text2.SetFade(0.0);

			// Once the ready text reaches 0.95 scale, it starts an endless breathing loop between
			// 1.05 and 0.95.
			this.text2.Spawn(this.text2.Sequence(this.text2.Delay(0.2), this.text2.Scale(0.2, 0.95).SetEase(Ease.InOutSine), this.text2.Finish(() =>
			{
				this.text2.Sequence(this.text2.Scale(0.5, 1.05).SetEase(Ease.InOutSine), this.text2.Scale(0.5, 0.95).SetEase(Ease.InOutSine), this.text2.Loops());
			})), this.text2.Sequence(this.text2.Delay(0.2), this.text2.Fade(0.2, 1.0).SetEase(Ease.InOutSine)));

			this.text1.Spawn(this.text1.Sequence(this.text1.Scale(0.2, 0.0).SetEase(Ease.InOutSine)), this.text1.Sequence(this.text1.Fade(0.2, 0.0).SetEase(Ease.InOutSine), this.text1.Finish(() =>
			{
				this.text1.Destroy();
			})));
		}

		/// <summary>
		/// Claiming schedules the next wait before returning to NORMAL, so the countdown shown by
		/// OnNormal already uses the new due time. The horizontal shake moves 10, -20, 20 and -10,
		/// a net of zero, so the button ends where it started.
		/// </summary>
		protected override void OnPointerClick()
		{
			base.OnPointerClick();

			switch (this.state)
			{
				case State.ACTIVE:
				{
					this.ChangeTime();
					this.ChangeState(State.NORMAL);

					this.controller.popups.currency.present.Show(Velsavel.Application.Popups.CurrencyPresent.Type.FIRST);

					break;
				}

				case State.NORMAL:
				{
					this.Sequence(this.MoveBy(0.1, 10.0, 0.0).SetEase(Ease.InSine), this.MoveBy(0.1, -20.0, 0.0).SetEase(Ease.InSine), this.MoveBy(0.1, 20.0, 0.0).SetEase(Ease.InSine), this.MoveBy(0.1, -10.0, 0.0).SetEase(Ease.InSine));

					break;
				}
			}
		}

		/// <summary>
		/// A ready gift uses the base click sound; a waiting one plays its own sound instead.
		/// </summary>
		protected override void OnPointerClickAudio()
		{
			switch (this.state)
			{
				case State.ACTIVE:
				{
					base.OnPointerClickAudio();

					break;
				}

				case State.NORMAL:
				{
					Sound.Play(this.audio.normal);

					break;
				}
			}
		}

		protected virtual int GetTime()
		{
			return Storage.GetInt("present.time.current", 0) + Storage.GetInt("present.time.elapsed", 0);
		}

		/// <summary>
		/// Moves through a schedule of waits of 5, 15, 30, 60, 15, 45 and 60 minutes. From step 6
		/// it wraps to step 1, so the 5-minute wait happens only once. Example: step 3 stores a
		/// 60-minute wait and step 4. A step outside 0 to 6 leaves the wait at 0 and the step
		/// unchanged.
		/// </summary>
		protected virtual void ChangeTime()
		{
			var index = Storage.GetInt("present.index", 0);

			var value = 0;

			switch (index)
			{
				case 0:
				{
					index += 1;
					value = Application.Times.Minutes(5);

					break;
				}

				case 1:
				{
					index += 1;
					value = Application.Times.Minutes(15);

					break;
				}

				case 2:
				{
					index += 1;
					value = Application.Times.Minutes(30);

					break;
				}

				case 3:
				{
					index += 1;
					value = Application.Times.Minutes(60);

					break;
				}

				case 4:
				{
					index += 1;
					value = Application.Times.Minutes(15);

					break;
				}

				case 5:
				{
					index += 1;
					value = Application.Times.Minutes(45);

					break;
				}

				case 6:
				{
					index = 1;
					value = Application.Times.Minutes(60);

					break;
				}
			}

			Storage.SetInt("present.time.current", Application.Times.Now());
			Storage.SetInt("present.time.elapsed", value);
			Storage.SetInt("present.index", index);
			Storage.Save();
		}

		protected virtual void ChangeState(State state)
		{
			if (this.state != state)
			{
				this.state = state;

				switch (this.state)
				{
					case State.NORMAL:
					{
						this.OnNormal();

						break;
					}

					case State.ACTIVE:
					{
						this.OnActive();

						break;
					}
				}
			}
		}

		/// <summary>
		/// A negative number of seconds left means the due time has passed. Otherwise the countdown
		/// text gets the minutes and seconds left.
		/// </summary>
		protected virtual void UpdateNormal()
		{
			if (Times.SecondsLeft(this.GetTime()) < 0)
			{
				this.ChangeState(State.ACTIVE);
			}
			else
			{
				this.text1.SetData(Times.Decorate(Times.MinutesLeft(this.GetTime())), Times.Decorate(Times.SecondsLeft(this.GetTime())));
			}
		}

		protected virtual void UpdateActive()
		{
		}

		/// <summary>
		/// Per-frame update: only NORMAL does work, polling the countdown; ACTIVE does nothing.
		/// </summary>
		protected override void Update()
		{
			base.Update();

			switch (this.state)
			{
				case State.NORMAL:
				{
					this.UpdateNormal();

					break;
				}

				case State.ACTIVE:
				{
					this.UpdateActive();

					break;
				}
			}
		}
	}

	/// <summary>
	/// Grants a one-time reward, recorded under the stored bool key named by index, and shows a
	/// badge until the reward is claimed.
	/// </summary>
	public class SocialButton : Velsavel.Entities.Button
	{
		[Header("Entity references")]
		public Application.Controller controller;

		[Header("SocialButton references")]
		public Node background;

		[Header("SocialButton settings")]
		public string index;

		protected override void OnCreate()
		{
			base.OnCreate();

			if (Storage.GetBool(this.index) == false)
			{
				this.background.Create();

				this.background.SetPosition(0.0, 35.0);
				this.background.SetFade(0.0);

				// After 1 second, the badge fades in and drops 100 units from its start at y 35,
				// both with an elastic ease.
				this.background.Spawn(this.background.Sequence(this.background.Delay(1.0), this.background.Fade(0.6, 1.0).SetEase(Ease.OutElastic, 0f, 0.6f)), this.background.Sequence(this.background.Delay(1.0), this.background.MoveBy(0.6, 0.0, -100.0).SetEase(Ease.OutElastic, 0f, 0.6f)));
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// The badge is destroyed together with the button, so it does not outlive it.
			this.background.Destroy();
		}

		protected override void OnPointerClick()
		{
			base.OnPointerClick();

			// Only a visible badge of an unclaimed reward grants it; the flag is stored at once, so
			// later clicks give nothing.
			if (this.background.states.create == true && Storage.GetBool(this.index) == false)
			{
				Storage.SetBool(this.index, true);

				this.background.Spawn(this.background.Sequence(this.background.Fade(0.6, 0.0).SetEase(Ease.InElastic, 0f, 0.6f)), this.background.Sequence(this.background.MoveBy(0.6, 0.0, 100.0).SetEase(Ease.InElastic, 0f, 0.6f), this.background.Finish(() =>
				{
					this.background.Destroy();
				})));

				// The reward is shown after a half-second delay, letting the badge begin its exit
				// animation first.
				this.Sequence(this.Delay(0.5), this.Finish(() =>
				{
					this.controller.popups.currency.promotion.Show(50);
				}));
			}
		}
	}
	#endregion
}
