/*
 * Plays whole games through TestGame, feeding gamepad and keyboard input and then checking the
 * Board singleton, the screen stack and the sound and music state. NewGame walks the menus to a
 * started game at a chosen difficulty, Pad builds input states, and Solve rearranges the board
 * directly so that a win can be forced. The tests cover a fresh shuffled board and how its wall is
 * drawn, moving, swapping and turning pieces, the hint, a win, and the pause menu with its resume
 * and quit paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using snout;
using Xunit;

namespace Weldevik.Tests
{
    public class GameplayTests
    {
        static Board board = Board.Instance;

        /// <summary>
        /// Reorders GamePadState's constructor arguments behind named defaults, so a test sets only
        /// the stick, trigger or buttons it needs and leaves the rest neutral.
        /// </summary>
        internal static GamePadState Pad(Vector2 leftStick = default, float leftTrigger = 0, float rightTrigger = 0, Vector2 rightStick = default, params Buttons[] buttons)
        {
            return new GamePadState(leftStick, rightStick, leftTrigger, rightTrigger, buttons);
        }

        /// <summary>
        /// Opens Play, then presses the difficulty entry until its label reads the wanted level;
        /// the level cycles, so the loop reaches it from any starting value. Then it starts the
        /// game, leaving the gameplay screen focused.
        /// </summary>
        internal static TestGame NewGame(string difficulty = "Easy")
        {
            TestGame game = TestGame.Started();
            game.Choose("Play");
            MenuEntry entry = TestGame.Get<MenuEntry>(game.Focused, "difficultyMenuEntry");
            while (entry.Text != "Difficulty: " + difficulty)
                game.Choose(entry.Text);
            game.Choose("Start The WELDEVIK");
            return game;
        }

        /// <summary>
        /// Puts every piece back in its own cell, unturned.
        /// </summary>
        internal static void Solve()
        {
            // Positions run 0 to n-1 once each, so sorting by position puts the piece whose home
            // is cell i at index i; with every rotation at zero, this is the layout testBoard
            // accepts.
            Array.Sort(board.pieces, (a, b) => a.position.CompareTo(b.position));
            foreach (Piece piece in board.pieces)
                piece.rotation = 0;
        }

        [Fact]
        public void NewGameOpensAShuffledBoardOfTheChosenSizeWithGameMusic()
        {
            // Easy, Medium and Hard give square boards of side 4, 6 and 7.
            foreach (var (difficulty, side) in new[] { ("Easy", 4), ("Medium", 6), ("Hard", 7) })
            {
                TestGame game = NewGame(difficulty);
                Assert.IsType<GameplayScreen>(game.Focused);
                Assert.Equal(side, board.boardWidth);
                Assert.Equal(side, board.boardHeight);
                // Each cell position appears exactly once, so the shuffle only permutes pieces; at
                // least one piece starts turned, so a new board is not already solved.
                Assert.Equal(Enumerable.Range(0, side * side), board.pieces.Select(p => p.position).OrderBy(p => p));
                Assert.Contains(board.pieces, p => p.rotation != 0);
                Assert.False(board.isWinner);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal(SoundState.Paused, TestGame.Get<SoundEffectInstance>(Sounds.Instance, "menuLoopInstance").State);
                Assert.True(board.playTime > 0);

                // The wall's bottom row and right column reach half a cell past the board, no further.
                Texture2D wall = new Texture2D(game.GraphicsDevice, 128, 128);
                wall.SetData(Enumerable.Repeat(Color.White, 128 * 128).ToArray());
                // A plain white texture in the wall slot makes every pixel the wall draws stand
                // out from the black clear colour.
                TestGame.Get<TextureProvider>(board, "tProvider").Textures[TextureProvider.T_WALL] = wall;
                game.GraphicsDevice.Clear(Color.Black);
                board.spriteBatch.Begin();
                board.drawWall(board.spriteBatch, board.pieceScale);
                board.spriteBatch.End();
                int width = game.GraphicsDevice.PresentationParameters.BackBufferWidth;
                Color[] pixels = new Color[width * game.GraphicsDevice.PresentationParameters.BackBufferHeight];
                game.GraphicsDevice.GetBackBufferData(pixels);
                // Samples a quarter cell above and a quarter cell below the board's bottom edge,
                // in the board's left column, and a quarter cell either side of its right edge, on
                // its top row.
                int bottom = board.boardTop + side * (int)board.iconHeight, right = board.boardLeft + side * (int)board.iconWidth, quarter = (int)board.iconWidth / 4;
                Assert.Equal(new[] { Color.White, Color.Black, Color.White, Color.Black },
                             new[] { pixels[(bottom - quarter) * width + board.boardLeft], pixels[(bottom + quarter) * width + board.boardLeft],
                                     pixels[board.boardTop * width + right - quarter], pixels[board.boardTop * width + right + quarter] });
            }
        }

        [Fact]
        public void PadMovesTheCursorSwapsAndTurnsPiecesCountingMovesAndBendsThePitch()
        {
            TestGame game = NewGame();
            // DPad right moves x to 1, and a left stick with negative y moves the cursor down a
            // row, ending at (1, 1).
            game.Pad(Buttons.DPadRight);
            game.Input(pad: Pad(leftStick: new Vector2(0, -1)));
            Assert.Equal((1, 1), (board.xPos, board.yPos));

            // On the 4-wide board, cell (1, 1) is index 1*4+1 = 5, and one step right is index 6.
            Piece held = board.pieces[5];
            Piece other = board.pieces[6];
            // A picks up, DPad right moves, A drops: the two pieces trade places and the swap
            // counts as a single move.
            game.Pad(Buttons.A);
            game.Pad(Buttons.DPadRight);
            game.Pad(Buttons.A);
            Assert.Same(held, board.pieces[6]);
            Assert.Same(other, board.pieces[5]);
            Assert.Equal(1, board.numMoves);

            int rotation = held.rotation;
            // The cursor now sits on the dropped piece, and the left trigger turns it a quarter
            // back, (r + 3) % 4, so 0 becomes 3; the turn counts as the second move.
            game.Input(pad: Pad(leftTrigger: 1));
            Assert.Equal((rotation + 3) % 4, held.rotation);
            Assert.Equal(2, board.numMoves);

            // A right stick y of 0.5 sets the menu loop's pitch to 0.5.
            game.Input(pad: Pad(rightStick: new Vector2(0, 0.5f)), frames: 0);
            Assert.Equal(0.5f, TestGame.Get<SoundEffectInstance>(Sounds.Instance, "menuLoopInstance").Pitch);
        }
        [Fact]
        public void HintShowsTheSolvedBoardCountsACheatTurnsWithTheTriggersAndHidesAgain()
        {
            TestGame game = NewGame();
            int moves = board.numMoves;
            game.Pad(Buttons.Y);
            Assert.True(board.cheatShow);
            Assert.Equal(1, board.numCheats);
            Assert.Equal(SoundState.Playing, TestGame.Get<SoundEffectInstance>(Sounds.Instance, "cheatSndInstance").State);

            // While the hint is showing, the right trigger turns the hint view (cheatRotation 1)
            // rather than a piece. A and DPad are ignored: no move, nothing selected (-1), cursor
            // still at 0.
            game.Input(pad: Pad(rightTrigger: 1));
            Assert.Equal(1f, TestGame.Get<float>(board, "cheatRotation"));
            game.Pad(Buttons.A);
            game.Pad(Buttons.DPadRight);
            Assert.Equal((moves, -1, 0), (board.numMoves, TestGame.Get<int>(board, "selectedPiece"), board.xPos));

            // Closing the hint does not add another cheat.
            game.Pad(Buttons.Y);
            Assert.False(board.cheatShow);
            Assert.Equal(1, board.numCheats);
        }

        [Fact]
        public void WinStopsTheClockShowsTheCheerAndBReturnsToTheMenu()
        {
            TestGame game = NewGame();
            Solve();
            // One frame after Solve is enough for the win to be detected; playTime then stays
            // frozen over ten more frames.
            game.Frames(1);
            Assert.True(board.isWinner);
            float playTime = board.playTime;
            game.Frames(10);
            Assert.Equal(playTime, board.playTime);
            // The game's own VideoPlayer, the stand-in that shares MonoGame's name.
            dynamic video = TestGame.Get<object>(game.Focused, "videoPlayer");
            // The win screen's clip plays, and its frame has the size the clip's content gives,
            // 640 by 480.
            Assert.Equal(MediaState.Playing, (MediaState)video.State);
            Assert.Equal(new Point(640, 480), new Point(video.GetTexture().Width, video.GetTexture().Height));

            // B stops the music, resumes the menu loop and returns to the background and main
            // menu.
            game.Pad(Buttons.B);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            Assert.Equal(SoundState.Playing, TestGame.Get<SoundEffectInstance>(Sounds.Instance, "menuLoopInstance").State);
            Assert.Equal(new List<Type> { typeof(BackgroundScreen), typeof(MainMenuScreen) }, game.ScreenTypes());
        }

        [Fact]
        public void PauseOpensOverTheGameResumeIgnoresTheHeldAAndQuitAsksThenGoesToTheMenu()
        {
            TestGame game = NewGame();
            game.Input(Keys.Escape);
            Assert.Equal(new List<Type> { typeof(GameplayScreen), typeof(PauseMenuScreen) }, game.ScreenTypes());
            Assert.Equal(new List<string> { "Resume Game", "Save Game", "Load Game", "Quit Game" }, TestGame.EntryTexts(game.Focused));

            // Choosing Resume with A sets reenterScreen. The next call hands the gameplay screen a
            // state with A held, and it must not pick up a piece (selectedPiece stays -1). Six
            // frames later the pause menu is gone and the flag is cleared.
            game.Input(pad: Pad(buttons: Buttons.A), frames: 0);
            Assert.True(board.reenterScreen);
            InputState held = new InputState();
            held.CurrentGamePadStates[0] = Pad(buttons: Buttons.A);
            game.Screens.GetScreens()[0].HandleInput(held);
            Assert.Equal(-1, TestGame.Get<int>(board, "selectedPiece"));
            game.Frames(6);
            Assert.IsType<GameplayScreen>(game.Focused);
            Assert.False(board.reenterScreen);

            // The hint is left open while quitting; after the confirm, the music has stopped and
            // the cheat sound is no longer playing.
            game.Pad(Buttons.Y);
            Assert.True(board.cheatShow);
            game.Pad(Buttons.Start);
            game.Choose("Quit Game");
            Assert.IsType<MessageBoxScreen>(game.Focused);
            game.Input(Keys.Enter);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);
            Assert.NotEqual(SoundState.Playing, TestGame.Get<SoundEffectInstance>(Sounds.Instance, "cheatSndInstance").State);
            Assert.Equal(new List<Type> { typeof(BackgroundScreen), typeof(MainMenuScreen) }, game.ScreenTypes());
        }
    }
}
