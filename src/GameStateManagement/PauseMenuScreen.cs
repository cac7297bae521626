/*
 * Menu shown as a popup over the game with four entries, each joined to its handler. Resume sets
 * the board's reenterScreen flag and closes the menu; save and load push a LoadSaveScreen over it.
 * Quit first asks for confirmation, and when that is accepted it swaps the music and uses
 * LoadingScreen to go back to the main menu.
 */
#region Using Statements
using Microsoft.Xna.Framework;

using snout;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Popup over the running game: resume, save, load or quit it.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        public PauseMenuScreen()
            : base("Paused")
        {
            // Being a popup keeps the game below on and drawn under the dimming.
            IsPopup = true;

            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");
            MenuEntry saveGameMenuEntry = new MenuEntry("Save Game");
            MenuEntry loadGameMenuEntry = new MenuEntry("Load Game");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            resumeGameMenuEntry.Selected += ResumeGameMenuEntrySelected;
            saveGameMenuEntry.Selected += SaveGameMenuEntrySelected;
            loadGameMenuEntry.Selected += LoadGameMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // The order of these calls sets both the order on screen and the indices 0 to 3.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(saveGameMenuEntry);
            MenuEntries.Add(loadGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// The A that chose Resume is still held when the game gets the input back; reenterScreen
        /// keeps the board from reading it as a pick-up.
        /// </summary>
        void ResumeGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Board.Instance.reenterScreen = true;
            // Goes through OnCancel, so resuming closes the menu the same way a cancel does.
            OnCancel(e.PlayerIndex);
        }

        void SaveGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The string sets the mode of the screen, and the pause menu stays below it in the
            // stack.
            ScreenManager.AddScreen(new LoadSaveScreen("save"), e.PlayerIndex);
        }

        void LoadGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new LoadSaveScreen("load"), e.PlayerIndex);
        }

        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure you want to quit this game?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            // Uses the pause menu's controlling player rather than the player who chose Quit.
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // The music is swapped before the load, while the screens are still leaving.
            sounds.stopGameMusic();
            sounds.stopCheatSnd();
            sounds.startMenuMusic();

            // Load exits every screen, this menu and the game included. No slow load message is
            // shown, and with a null player the main menu takes input from any player.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(),
                                                           new MainMenuScreen());
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            // Dims the game to 170 out of 255 at full alpha before the menu draws its entries.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);
        }

        #endregion
    }
}
