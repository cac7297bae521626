/*
 * Tests saving and loading through the pause menu, with the storage folder pointed at a temporary
 * home made for each test instance. The constructor sets XDG_DATA_HOME and resets the slot labels;
 * Dispose restores trial mode, clears the variable and deletes the folder. Pieces writes the board
 * as position/rotation pairs so that two boards compare as strings. The tests cover the trial and
 * no-profile refusals, a round trip through slot B, buying while the save screen is open, and a
 * failed write.
 */
using System;
using System.IO;
using System.Linq;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using snout;
using Xunit;

namespace Weldevik.Tests
{
    public class SaveLoadTests : IDisposable
    {
        Board board = Board.Instance;
        /// <summary>
        /// The Guid gives each test instance a folder of its own.
        /// </summary>
        string home = Path.Combine(Path.GetTempPath(), "weldevik-" + Guid.NewGuid());

        public SaveLoadTests()
        {
            // The storage stand-in keeps its folder under $XDG_DATA_HOME.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            // The slot labels as a new start of the program has them.
            board.saves.gi = new Saves.GameInfo();
        }

        public void Dispose()
        {
            Guide.SimulateTrialMode = true;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            if (Directory.Exists(home))
                Directory.Delete(home, true);
        }

        static string Pieces()
        {
            // Lists pieces in array order, e.g. "3/1 0/0 ..." for a piece from cell 3 turned once,
            // then an unturned piece from cell 0.
            return string.Join(" ", Board.Instance.pieces.Select(p => p.position + "/" + p.rotation));
        }

        [Fact]
        public void TrialAndASignedOutPlayerGetAMessageAndNoSlots()
        {
            // In trial the save screen shows no slots, and dismissing it writes nothing, so the
            // home folder is never created.
            TestGame game = GameplayTests.NewGame();
            game.Input(Keys.Escape);
            game.Choose("Save Game");
            LoadSaveScreen screen = Assert.IsType<LoadSaveScreen>(game.Focused);
            Assert.True(TestGame.Get<bool>(screen, "isTrial"));
            Assert.Empty(TestGame.EntryTexts(screen));
            game.Input(Keys.Enter);
            Assert.False(Directory.Exists(home));

            Guide.SimulateTrialMode = false;
            // PlayerIndex.Two has no signed-in gamer, so even outside trial the screen has no
            // profile and shows no slots.
            game.Screens.AddScreen(new LoadSaveScreen("load"), PlayerIndex.Two);
            game.Frames(2);
            screen = Assert.IsType<LoadSaveScreen>(game.Focused);
            Assert.False(TestGame.Get<bool>(screen, "isTrial"));
            Assert.False(TestGame.Get<bool>(screen, "hasProfile"));
            Assert.Empty(TestGame.EntryTexts(screen));
        }

        [Fact]
        public void ASavedBoardComesBackOverAnAlteredOneAndAnEmptySlotLeavesItAlone()
        {
            Guide.SimulateTrialMode = false;
            TestGame game = GameplayTests.NewGame("Hard");
            // The hint is opened before saving, so the saved counts include a cheat.
            game.Pad(Buttons.Y);
            game.Input(Keys.Escape);
            string saved = Pieces();
            (int, int, float) counts = (board.numMoves, board.numCheats, board.playTime);

            game.Choose("Save Game");
            // Saving to Game B returns to the pause menu and records Hard as slot B's label.
            Assert.Equal(new[] { "Game A", "Game B", "Game C" }, TestGame.EntryTexts(game.Focused));
            game.Choose("Game B");
            Assert.IsType<PauseMenuScreen>(game.Focused);
            Assert.Equal("Hard", board.saves.gi.bDiff);

            game.Choose("Resume Game");
            game.Pad(Buttons.Y);
            // Y closes the hint opened earlier, so the right trigger now turns a piece and the
            // board differs from the saved one.
            game.Input(pad: GameplayTests.Pad(rightTrigger: 1));
            Assert.NotEqual(saved, Pieces());

            game.Input(Keys.Escape);
            game.Choose("Load Game");
            // Loading the empty slot C leaves the altered board in place.
            game.Choose("Game C");
            Assert.NotEqual(saved, Pieces());

            game.Choose("Load Game");
            game.Choose("Game B");
            Assert.Equal(saved, Pieces());
            Assert.Equal(counts, (board.numMoves, board.numCheats, board.playTime));
            Assert.Equal((7, 18), (board.boardWidth, board.tileWidth));
            Assert.Same(board.renderTarget, board.boardMap);

            // The next start of the program reads the same slot back.
            Saves fresh = new Saves();
            // A new Saves over the same folder reads slot B's label and time back, with A's label
            // still empty and the stored board 7 wide.
            fresh.device = new StorageDevice();
            fresh.loadInfo();
            fresh.doLoad(PlayerIndex.One, "B");
            Assert.Equal(("Hard", board.saves.gi.bTime, "", 7), (fresh.gi.bDiff, fresh.gi.bTime, fresh.gi.aDiff, fresh.sg.boardWidth));
        }

        [Fact]
        public void BuyingWithTheSaveScreenOpenReadsTheSlotsAndSaves()
        {
            // Slot B is written with the label Medium before the game starts. Leaving trial while
            // the save screen is open, two frames then let it read the slots, and saving to A
            // keeps B's label next to A's Easy.
            Saves earlier = new Saves();
            earlier.device = new StorageDevice();
            earlier.gi.bDiff = "Medium";
            earlier.doSave(PlayerIndex.One, new Saves.SaveGameData(), "B");

            TestGame game = GameplayTests.NewGame();
            game.Input(Keys.Escape);
            game.Choose("Save Game");
            Guide.SimulateTrialMode = false;
            game.Frames(2);
            game.Choose("Game A");
            Assert.IsType<PauseMenuScreen>(game.Focused);

            Saves fresh = new Saves();
            fresh.device = new StorageDevice();
            fresh.loadInfo();
            Assert.Equal(("Easy", "Medium"), (fresh.gi.aDiff, fresh.gi.bDiff));
        }

        [Fact]
        public void AFailedSaveKeepsTheSlotLabelsAndSaysSo()
        {
            Guide.SimulateTrialMode = false;
            // A folder where the slot's file would go: the file cannot be written.
            Directory.CreateDirectory(Path.Combine(home, Game1.TITLE, "gameC.xml"));
            TestGame game = GameplayTests.NewGame();
            game.Input(Keys.Escape);
            game.Choose("Save Game");
            (string, string) shown = (board.saves.gi.cDiff, board.saves.gi.cTime);

            // Saving to C fails, so C's labels stay as they were shown and a message box takes
            // focus.
            game.Choose("Game C");
            Assert.Equal(shown, (board.saves.gi.cDiff, board.saves.gi.cTime));
            Assert.IsType<MessageBoxScreen>(game.Focused);
        }
    }
}
