/*
 * Unit tests for the rules of the shared Board.Instance, called straight on its methods rather
 * than through a running game's input. Each test starts from a cleared board set up as four by
 * four. The tests pin down four things: when the board counts as solved, and how cursor moves,
 * rotations, pick-and-drop and the hint toggle treat a newly pressed input compared with one still
 * held.
 */
using System;
using Microsoft.Xna.Framework.Input;
using snout;
using Xunit;

namespace Weldevik.Tests
{
    public class BoardTests
    {
        Board board = Board.Instance;

        /// <summary>
        /// Runs before every test; because the board is one shared instance, this clear and
        /// re-initialise is what keeps one test's pieces and counters out of the next.
        /// </summary>
        public BoardTests()
        {
            // The board plays its sounds through the game's content.
            new TestGame();
            board.clear();
            board.Initialize(4, 4, 2);
        }

        [Fact]
        public void TestBoardAcceptsTheSolvedBoardOnly()
        {
            GameplayTests.Solve();
            // One turned piece fails the check, and so does one swapped pair even with every
            // rotation back at zero; swapping them back makes it pass and sets isWinner.
            board.pieces[5].rotation = 1;
            Assert.False(board.testBoard());

            board.pieces[5].rotation = 0;
            board.swapPieces(0, 1);
            Assert.False(board.testBoard());
            Assert.False(board.isWinner);

            board.swapPieces(0, 1);
            Assert.True(board.testBoard());
            Assert.True(board.isWinner);
        }

        [Fact]
        public void MoveCursorStepsOncePerPushStaysOnTheBoardAndRearmsAtTheCentre()
        {
            // A push past the top-left corner clamps to (0, 0). The next push right is ignored
            // until a centred (0, 0) call rearms the cursor. From x 3 on the 4-wide board a push
            // right stays at 3 while the push down still moves y to 1.
            board.moveCursor(-1, -1);
            Assert.Equal((0, 0), (board.xPos, board.yPos));

            board.moveCursor(1, 0);
            Assert.Equal(0, board.xPos);

            board.moveCursor(0, 0);
            board.moveCursor(1, 0);
            Assert.Equal(1, board.xPos);

            board.xPos = 3;
            board.moveCursor(0, 0);
            board.moveCursor(1, 1);
            Assert.Equal((3, 1), (board.xPos, board.yPos));
        }

        [Fact]
        public void RotatePieceWrapsBothWaysOncePerPullAndTurnsTheHeldPiece()
        {
            Piece piece = board.pieces[0];
            piece.rotation = 3;
            // Rotation 3 plus one wraps to 0, and a second pull in a row is ignored. After a
            // neutral (0, 0) call the opposite pull wraps 0 back to 3, so two turns are accepted
            // and counted as two moves.
            board.rotatePiece(0, 1);
            Assert.Equal(0, piece.rotation);
            board.rotatePiece(0, 1);
            Assert.Equal(0, piece.rotation);

            board.rotatePiece(0, 0);
            board.rotatePiece(1, 0);
            Assert.Equal(3, piece.rotation);
            Assert.Equal(2, board.numMoves);

            // With piece 0 picked up and the cursor moved to x 2, the rotation still lands on
            // piece 0, the held one, not on the piece under the cursor.
            board.pickDropPiece(ButtonState.Pressed);
            board.xPos = 2;
            board.rotatePiece(0, 0);
            board.rotatePiece(0, 1);
            Assert.Equal(0, piece.rotation);
        }

        [Fact]
        public void PickDropPieceActsOnThePressEdgeOnly()
        {
            Piece first = board.pieces[0];
            // The second Pressed is ignored because the button was never released, so nothing
            // moves and no move counts; after a Released, the next Pressed drops piece 0 into cell
            // 1.
            board.pickDropPiece(ButtonState.Pressed);
            board.xPos = 1;
            board.pickDropPiece(ButtonState.Pressed);
            Assert.Same(first, board.pieces[0]);
            Assert.Equal(0, board.numMoves);

            board.pickDropPiece(ButtonState.Released);
            board.pickDropPiece(ButtonState.Pressed);
            Assert.Same(first, board.pieces[1]);
            Assert.Equal(1, board.numMoves);
        }

        [Fact]
        public void ToggleCheatShowCountsOnlyTheOpenings()
        {
            // Only presses that follow a release count: here the 1st, 4th and 6th states are
            // accepted, toggling the hint on, off, on, and only the two that turn it on add to
            // numCheats.
            foreach (ButtonState state in new[] { ButtonState.Pressed, ButtonState.Pressed, ButtonState.Released,
                                                  ButtonState.Pressed, ButtonState.Released, ButtonState.Pressed })
                board.toggleCheatShow(state);

            Assert.True(board.cheatShow);
            Assert.Equal(2, board.numCheats);
        }
    }
}
