using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;


namespace GameStateManagement
{
    /// <summary>
    /// The Play Menu
    /// </summary>
    class PlayMenuScreen : MenuScreen
    {
        MenuEntry difficultyMenuEntry;

        private static string[] boardSizes = new string[] { "Small (4 x 4)", "Medium (6 x 6)", "Large (8 x 8)" };
        private static int currentBoardSize = 0;
        private static string[] difficultys = new string[] { "Easy", "Medium", "Hard" };
        /// <summary>
        /// Static, so the chosen difficulty is kept across new instances of this menu while the
        /// game runs.
        /// </summary>
        private static int currentDifficulty = 0;

        #region Initialization
        public PlayMenuScreen()
            : base("Play")
        {
            // Create menu entries.
            MenuEntry startGame = new MenuEntry("Start The WELDEVIK");
            // Created with empty text so SetMenuEntryText can fill it; that call must come after
            // this line.
            difficultyMenuEntry = new MenuEntry(string.Empty);

            // Set their initial text.
            SetMenuEntryText();
            MenuEntry backMenuItem = new MenuEntry("Back");

            // Hook up menu event handlers.
            startGame.Selected += PlayGameMenuEntrySelected;
            difficultyMenuEntry.Selected += difficultyMenuEntrySelected;
            backMenuItem.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(startGame);
            MenuEntries.Add(difficultyMenuEntry);
            MenuEntries.Add(backMenuItem);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Passes the remembered difficulty index: 0 Easy, 1 Medium, 2 Hard.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(currentDifficulty, 2));
        }
        void SetMenuEntryText()
        {
            // For example index 1 shows "Difficulty: Medium".
            difficultyMenuEntry.Text = "Difficulty: " + difficultys[currentDifficulty];
        }

        /// <summary>
        /// Event handler for when the board size menu entry is selected.
        /// </summary>
        void boardMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            currentBoardSize = (currentBoardSize + 1) % boardSizes.Length;

            SetMenuEntryText();
        }

        void difficultyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Cycles through the list and wraps from Hard back to Easy.
            currentDifficulty = (currentDifficulty + 1) % difficultys.Length;

            SetMenuEntryText();
        }
        #endregion
    }
}
