using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

// MonoGame wants every graphics call on the thread that made the game: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Weldevik.Tests
{
    /// <summary>
    /// The real Game1, stepped frame by frame on game time the test sets; input is handed to the
    /// screen that has the focus, as ScreenManager does with the state it reads.
    /// </summary>
    class TestGame : Game1
    {
        // Never disposed: disposing a game shuts MonoGame's audio down for the whole process and
        // clears the content reader map, so each game is kept until the run ends.
        static List<TestGame> games = new List<TestGame>();

        TimeSpan total;

        public TestGame()
        {
            games.Add(this);
            RunOneFrame();
        }

        public ScreenManager Screens
        {
            get { return Components.OfType<ScreenManager>().Single(); }
        }

        public void Frames(int count, double seconds = 0.1)
        {
            TimeSpan step = TimeSpan.FromSeconds(seconds);
            for (int i = 0; i < count; i++)
            {
                total += step;
                GameTime time = new GameTime(total, step);
                Update(time);
                Draw(time);
            }
        }

        /// <summary>
        /// Past the splash, to the background and main menu.
        /// </summary>
        public static TestGame Started()
        {
            TestGame game = new TestGame();
            game.Frames(45);
            return game;
        }

        public GameScreen Focused
        {
            get
            {
                return Screens.GetScreens().Last(s => s.ScreenState == ScreenState.TransitionOn ||
                                                      s.ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// One frame of input on the keyboard or player one's pad, then time for it to settle.
        /// </summary>
        public void Input(Keys? key = null, GamePadState? pad = null, int frames = 30)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
                if (key.HasValue)
                    input.CurrentKeyboardStates[i] = new KeyboardState(key.Value);
            if (pad.HasValue)
                input.CurrentGamePadStates[0] = pad.Value;
            Focused.HandleInput(input);
            Frames(frames);
        }

        public void Pad(params Buttons[] buttons)
        {
            Input(pad: GameplayTests.Pad(buttons: buttons));
        }

        /// <summary>
        /// Moves the menu selection to the entry with this text and chooses it.
        /// </summary>
        public void Choose(string text)
        {
            while (EntryTexts(Focused)[Get<int>(Focused, "selectedEntry")] != text)
                Input(Keys.Down, frames: 1);
            Input(Keys.Enter);
        }

        public static List<string> EntryTexts(GameScreen menu)
        {
            return Get<List<MenuEntry>>(menu, "menuEntries").Select(e => e.Text).ToList();
        }

        public List<Type> ScreenTypes()
        {
            return Screens.GetScreens().Select(s => s.GetType()).ToList();
        }

        /// <summary>
        /// Reads a private field, looking through the base classes.
        /// </summary>
        public static T Get<T>(object target, string name)
        {
            for (Type type = target as Type ?? target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static |
                                                      BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    return (T)field.GetValue(target is Type ? null : target);
            }
            throw new MissingFieldException(name);
        }
    }
}
