/*
 * Runs one Game1 for every test class in the "game" collection on a thread of its own and lets
 * tests run code inside that game's update loop. A test hands Until a condition, and the
 * StepRunner component, updated by the game each frame, calls RunStep. RunStep tries the condition
 * once and signals when it holds or throws, while the test thread waits. The fields step, stepDone
 * and stepError are shared between the two threads through the gate lock, and the single step
 * field holds the pending condition.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Dou_Shou_Qi;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts Game1 once, as Program does, on a thread of its own. A game component runs the tests'
    /// steps on that thread, one try a frame, so they see the game between its updates.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public Game1 Game;
        readonly Thread thread;
        readonly object gate = new object();
        Func<bool> step;
        ManualResetEventSlim stepDone;
        /// <summary>
        /// crash holds whatever Game1's construction or Run threw, so a waiting Until can report it
        /// instead of a plain timeout.
        /// </summary>
        Exception stepError, crash;

        class StepRunner : GameComponent
        {
            readonly GameFixture fixture;
            public StepRunner(Game game, GameFixture fixture) : base(game) { this.fixture = fixture; }
            public override void Update(GameTime gameTime) { fixture.RunStep(); }
        }

        public GameFixture()
        {
            // The game is built, run and disposed on this thread, and Game is assigned here, so
            // tests read it only after the constructor's first Until has seen a frame.
            thread = new Thread(() =>
            {
                try
                {
                    using (Game1 game = new Game1())
                    {
                        Game = game;
                        game.Components.Add(new StepRunner(game, this));
                        game.Run();
                    }
                }
                catch (Exception e) { crash = e; }
            });
            thread.Start();
            // Waiting for a condition that is always true returns once the game's first update has
            // run, with two minutes allowed for startup.
            Until(() => true, 120);
        }

        void RunStep()
        {
            Func<bool> current;
            lock (gate) current = step;
            if (current == null) return;
            bool finished;
            try { finished = current(); }
            catch (Exception e) { stepError = e; finished = true; }
            if (finished)
            {
                lock (gate) step = null;
                stepDone.Set();
            }
        }

        /// <summary>Tries the condition once a frame on the game's thread until it holds.</summary>
        public void Until(Func<bool> condition, int seconds = 60)
        {
            ManualResetEventSlim done = new ManualResetEventSlim();
            lock (gate) { stepError = null; stepDone = done; step = condition; }
            Stopwatch watch = Stopwatch.StartNew();
            bool finished = false;
            // Waiting in 100 ms slices lets the loop notice a dead game thread or the time limit;
            // with the default 60 seconds that is about 600 checks.
            while (!finished && thread.IsAlive && watch.Elapsed.TotalSeconds < seconds)
                finished = done.Wait(100);
            // Clearing the step stops a condition that timed out from still being tried on later
            // frames.
            lock (gate) step = null;
            // ExceptionDispatchInfo rethrows the step's exception on the test thread with its
            // original stack trace.
            if (stepError != null) ExceptionDispatchInfo.Capture(stepError).Throw();
            Assert.True(finished, crash != null ? "the game crashed: " + crash : "timed out");
        }

        public void Do(Action action) { Until(() => { action(); return true; }); }

        public T Get<T>(string field)
        {
            return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        }

        public void SetState(Game1.GameState state)
        {
            // Reflection wraps anything the private SetState throws in TargetInvocationException;
            // unwrapping it lets tests see the game's own exception.
            try { typeof(Game1).GetMethod("SetState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, new object[] { state }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        public void Dispose()
        {
            // Exit is requested from the game's own thread, and the join then gives the loop up to
            // 30 seconds to end.
            if (thread.IsAlive) Do(() => Game.Exit());
            thread.Join(TimeSpan.FromSeconds(30));
        }
    }

    /// <summary>
    /// Tagging test classes with this collection makes xUnit share one GameFixture among them and
    /// run them one after another, so their changes to static state such as Board.AIDepth do not
    /// overlap.
    /// </summary>
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
