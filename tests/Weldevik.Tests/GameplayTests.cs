using System;
using System.Collections.Generic;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using snout;
using Xunit;

namespace Weldevik.Tests
{
    public class GameplayTests
    {
        static Board board = Board.Instance;

        static GamePadState Pad(Vector2 leftStick = default, float leftTrigger = 0, float rightTrigger = 0, Vector2 rightStick = default, params Buttons[] buttons)
        {
            return new GamePadState(leftStick, rightStick, leftTrigger, rightTrigger, buttons);
        }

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
        static void Solve()
        {
            Array.Sort(board.pieces, (a, b) => a.position.CompareTo(b.position));
            foreach (Piece piece in board.pieces)
                piece.rotation = 0;
        }

        [Fact]
        public void NewGameOpensAShuffledBoardOfTheChosenSizeWithGameMusic()
        {
            foreach (var (difficulty, side) in new[] { ("Easy", 4), ("Medium", 6), ("Hard", 7) })
            {
                TestGame game = NewGame(difficulty);
                Assert.IsType<GameplayScreen>(game.Focused);
                Assert.Equal(side, board.boardWidth);
                Assert.Equal(side, board.boardHeight);
                Assert.Equal(Enumerable.Range(0, side * side), board.pieces.Select(p => p.position).OrderBy(p => p));
                Assert.Contains(board.pieces, p => p.rotation != 0);
                Assert.False(board.isWinner);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Equal(SoundState.Paused, TestGame.Get<SoundEffectInstance>(Sounds.Instance, "menuLoopInstance").State);
                Assert.True(board.playTime > 0);
            }
        }

        [Fact]
        public void PadMovesTheCursorSwapsAndTurnsPiecesCountingMovesAndBendsThePitch()
        {
            TestGame game = NewGame();
            game.Pad(Buttons.DPadRight);
            game.Input(pad: Pad(leftStick: new Vector2(0, -1)));
            Assert.Equal((1, 1), (board.xPos, board.yPos));

            Piece held = board.pieces[5];
            Piece other = board.pieces[6];
            game.Pad(Buttons.A);
            game.Pad(Buttons.DPadRight);
            game.Pad(Buttons.A);
            Assert.Same(held, board.pieces[6]);
            Assert.Same(other, board.pieces[5]);
            Assert.Equal(1, board.numMoves);

            int rotation = held.rotation;
            game.Input(pad: Pad(leftTrigger: 1));
            Assert.Equal((rotation + 3) % 4, held.rotation);
            Assert.Equal(2, board.numMoves);

            game.Input(pad: Pad(rightStick: new Vector2(0, 0.5f)), frames: 0);
            Assert.Equal(0.5f, TestGame.Get<SoundEffectInstance>(Sounds.Instance, "menuLoopInstance").Pitch);
        }
    }
}
