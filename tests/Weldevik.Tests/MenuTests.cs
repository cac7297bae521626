/*
 * Drives the menus through TestGame from a cold start. The tests cover the splash timing, moving
 * through and choosing main-menu entries, the exit prompt, cycling difficulty and volumes, the
 * how-to and credits screens, and the purchase entry that appears only in trial. SoundOf looks up
 * a named SoundEffectInstance on the Sounds singleton so a test can check which cue played. Each
 * check reads the focused screen, the list of screen types, or a private field fetched by name.
 */
using System;
using System.Collections.Generic;
using GameStateManagement;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using snout;
using Xunit;

namespace Weldevik.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Fetches the named instance from Sounds.Instance through TestGame.Get and returns its
        /// play state.
        /// </summary>
        static SoundState SoundOf(string instance)
        {
            return TestGame.Get<SoundEffectInstance>(Sounds.Instance, instance).State;
        }

        [Fact]
        public void StartShowsTheSplashThenStartsTheMenuMusicAndTheMainMenu()
        {
            // After 35 frames no ScreenManager has been added yet; ten frames later the background
            // and main menu are up with the menu loop playing.
            TestGame game = new TestGame();
            game.Frames(35);
            Assert.DoesNotContain(game.Components, c => c is ScreenManager);

            game.Frames(10);
            Assert.Equal(new List<Type> { typeof(BackgroundScreen), typeof(MainMenuScreen) }, game.ScreenTypes());
            Assert.Equal(SoundState.Playing, SoundOf("menuLoopInstance"));
        }

        [Fact]
        public void MainMenuMovesWithSoundsAndWrapsAndOpensTheChosenEntry()
        {
            TestGame game = TestGame.Started();
            // Down moves the selection from 0 to 1 with a beep. Two Ups wrap 1 to 0 to the last
            // entry, Exit. DPad down wraps from Exit back to entry 0, and A picks it with the
            // pickup sound, opening the play menu thirty frames on.
            game.Input(Keys.Down, frames: 0);
            Assert.Equal(SoundState.Playing, SoundOf("beepSndInstance"));
            Assert.Equal(1, TestGame.Get<int>(game.Focused, "selectedEntry"));

            game.Input(Keys.Up, frames: 1);
            game.Input(Keys.Up, frames: 1);
            Assert.Equal("Exit", TestGame.EntryTexts(game.Focused)[TestGame.Get<int>(game.Focused, "selectedEntry")]);

            game.Input(pad: GameplayTests.Pad(buttons: Buttons.DPadDown), frames: 1);
            game.Input(pad: GameplayTests.Pad(buttons: Buttons.A), frames: 0);
            Assert.Equal(SoundState.Playing, SoundOf("pickupSndInstance"));
            game.Frames(30);
            Assert.IsType<PlayMenuScreen>(game.Focused);
        }

        [Fact]
        public void ExitAsksFirstCancelReturnsAndAcceptEndsTheGame()
        {
            TestGame game = TestGame.Started();
            // Escape on the main menu asks first and a second Escape cancels without exiting;
            // choosing Exit asks the same way, and Enter confirms by setting the game's
            // _shouldExit.
            game.Input(Keys.Escape);
            Assert.IsType<MessageBoxScreen>(game.Focused);
            Assert.Equal("Are you sure you want leave Weldevik?", TestGame.Get<string>(game.Focused, "message"));

            game.Input(Keys.Escape);
            Assert.IsType<MainMenuScreen>(game.Focused);
            Assert.False(TestGame.Get<bool>(game, "_shouldExit"));

            game.Choose("Exit");
            Assert.IsType<MessageBoxScreen>(game.Focused);
            game.Input(Keys.Enter);
            Assert.True(TestGame.Get<bool>(game, "_shouldExit"));
        }

        [Fact]
        public void PlayMenuDifficultyCyclesAndBackReturns()
        {
            TestGame game = TestGame.Started();
            game.Choose("Play");
            Assert.Equal("Start The WELDEVIK", TestGame.EntryTexts(game.Focused)[0]);
            MenuEntry difficulty = TestGame.Get<MenuEntry>(game.Focused, "difficultyMenuEntry");
            // Difficulty need not start at Easy, so it is first cycled there; from Easy three
            // presses read Medium, Hard, Easy.
            while (difficulty.Text != "Difficulty: Easy")
                game.Choose(difficulty.Text);

            List<string> seen = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                game.Choose(difficulty.Text);
                seen.Add(difficulty.Text);
            }
            Assert.Equal(new[] { "Difficulty: Medium", "Difficulty: Hard", "Difficulty: Easy" }, seen);

            game.Choose("Back");
            Assert.IsType<MainMenuScreen>(game.Focused);
        }

        [Fact]
        public void OptionsCycleSoundAndMusicThroughTheFourLevels()
        {
            TestGame game = TestGame.Started();
            game.Choose("Options");
            MenuEntry sound = TestGame.Get<MenuEntry>(game.Focused, "soundMenuEntry");
            MenuEntry music = TestGame.Get<MenuEntry>(game.Focused, "musicMenuEntry");
            string[] names = { "Off", "Low", "Medium", "High" };

            // Each press advances a level modulo four, so 3 (High) wraps to 0 (Off). The label
            // follows names[level], the beep instance's volume or MediaPlayer's volume follows
            // volumes[level], and four rounds bring both settings back to where they began.
            for (int i = 0; i < 4; i++)
            {
                int level = (Sounds.Instance.soundVolume + 1) % 4;
                game.Choose(sound.Text);
                Assert.Equal(level, Sounds.Instance.soundVolume);
                Assert.Equal("Sound  : " + names[level], sound.Text);
                Assert.Equal(Sounds.Instance.volumes[level], TestGame.Get<SoundEffectInstance>(Sounds.Instance, "beepSndInstance").Volume);

                level = (Sounds.Instance.musicVolume + 1) % 4;
                game.Choose(music.Text);
                Assert.Equal(level, Sounds.Instance.musicVolume);
                Assert.Equal("Music  : " + names[level], music.Text);
                Assert.Equal(Sounds.Instance.volumes[level], Microsoft.Xna.Framework.Media.MediaPlayer.Volume);
            }
        }

        [Fact]
        public void HowToPlayOpensControlsAndRulesAndBReturns()
        {
            TestGame game = TestGame.Started();
            // Controls and Rules are each reached from the how-to menu, and B from either returns
            // there.
            game.Choose("How To Play");
            game.Choose("Controls");
            Assert.IsType<ControlScreen>(game.Focused);
            game.Pad(Buttons.B);
            Assert.IsType<HowtoMenuScreen>(game.Focused);

            game.Choose("Rules");
            Assert.IsType<HowtoScreen>(game.Focused);
            game.Pad(Buttons.B);
            Assert.IsType<HowtoMenuScreen>(game.Focused);
        }

        [Fact]
        public void CreditsOpenThroughTheLoadingScreenAndAOrBReturnsToTheMenu()
        {
            foreach (Buttons button in new[] { Buttons.A, Buttons.B })
            {
                TestGame game = TestGame.Started();
                game.Choose("Credits");
                // Credits replace the whole stack, leaving CreditScreen as the only screen.
                Assert.Equal(new List<Type> { typeof(CreditScreen) }, game.ScreenTypes());

                // A button still held from the frame before is not a new press.
                InputState held = new InputState();
                // The button is set in both the current and the previous state, and thirty frames
                // later the credits are still the only screen.
                held.CurrentGamePadStates[0] = held.LastGamePadStates[0] = GameplayTests.Pad(buttons: button);
                game.Focused.HandleInput(held);
                game.Frames(30);
                Assert.Equal(new List<Type> { typeof(CreditScreen) }, game.ScreenTypes());

                // A fresh press of either A or B rebuilds the background and main menu.
                game.Pad(button);
                Assert.Equal(new List<Type> { typeof(BackgroundScreen), typeof(MainMenuScreen) }, game.ScreenTypes());
            }
        }

        [Fact]
        public void PurchaseEntryShowsOnlyInTrialAndBuysNothing()
        {
            TestGame game = TestGame.Started();
            List<string> entries = TestGame.EntryTexts(game.Focused);
            // In trial the purchase entry sits second from last, just above Exit.
            Assert.Equal(entries.Count - 2, entries.IndexOf("Purchase Weldevik"));
            Assert.Equal("Exit", entries[entries.Count - 1]);

            // Choosing it buys nothing: Guide still reports trial, and the saves' trial flag
            // agrees.
            game.Choose("Purchase Weldevik");
            Assert.True(Guide.IsTrialMode);
            Assert.True(Board.Instance.saves.getTrial());

            try
            {
                // Leaving trial mode takes one frame to drop the entry and clear the saves' flag.
                // The finally restores trial because Guide's flag is static and shared by every
                // test.
                Guide.SimulateTrialMode = false;
                game.Frames(1);
                Assert.DoesNotContain("Purchase Weldevik", TestGame.EntryTexts(game.Focused));
                Assert.False(Board.Instance.saves.getTrial());
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}
