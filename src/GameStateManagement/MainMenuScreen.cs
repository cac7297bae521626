/*
 * Builds the main menu and connects each entry to the play menu, how-to, options, credits, the
 * marketplace, or an exit confirmation. The purchase entry exists only while Guide reports trial
 * mode. Update polls that flag every frame and rebuilds the entries whenever it changes, so a
 * purchase made from this menu removes the entry while the menu is still open. Both the Exit entry
 * and a cancel lead to a confirmation box, and accepting it ends the game.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Trial state the current entry list was built for; Update compares it against
        /// Guide.IsTrialMode to detect a change.
        /// </summary>
        private bool oldIsTrial;
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("Main Menu")
        
        {
            createMenu();
                    }

        /// <summary>
        /// Clearing first lets Update call this again without duplicating entries; each rebuild
        /// creates new entry objects with their own handlers.
        /// </summary>
        private void createMenu(){
            // Create our menu entries.
            this.MenuEntries.Clear();
            MenuEntry playGameMenuEntry = new MenuEntry("Play");
            MenuEntry howtoMenuEntry = new MenuEntry("How To Play");
            MenuEntry optionsMenuEntry = new MenuEntry("Options");
            MenuEntry CreditsMenuEntry = new MenuEntry("Credits");
            MenuEntry purchaseMenuEntry = new MenuEntry("Purchase Weldevik");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            howtoMenuEntry.Selected += HowtoMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            CreditsMenuEntry.Selected += CreditsMenuEntrySelected;
            exitMenuEntry.Selected += OnCancel;
            purchaseMenuEntry.Selected += PurchaseMenuEntrySelected;
            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(howtoMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(CreditsMenuEntry);
            // Purchase is added before Exit and only in trial mode, so Exit stays last in either
            // case.
            if (Guide.IsTrialMode)
            {
                MenuEntries.Add(purchaseMenuEntry);
                oldIsTrial = Guide.IsTrialMode;
            }
            MenuEntries.Add(exitMenuEntry);
            
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs before the trial check, so any rebuild takes effect from the
            // next frame.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            bool newValue = Guide.IsTrialMode;

            // Example: the menu was built in trial mode, so oldIsTrial is true; after a purchase
            // IsTrialMode returns false, the values differ, and createMenu rebuilds the list
            // without the purchase entry.
            if (newValue != oldIsTrial)
            {
                createMenu();
            }
            oldIsTrial = newValue;
        }
        #endregion

        #region Handle Input


        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new PlayMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(false), e.PlayerIndex);
        }

        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Credits go through LoadingScreen instead of being pushed on top with AddScreen like
            // the other entries.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new CreditScreen());
        }

        void HowtoMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HowtoMenuScreen(), e.PlayerIndex);
        }

        void PurchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Nothing happens unless a gamer is signed in on the selecting controller, the game is
            // still a trial, and that profile is allowed to purchase content.
            SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];
            if (gamer != null && Guide.IsTrialMode)
            {
                if (gamer.Privileges.AllowPurchaseContent)
                {
                    // After the marketplace closes, a completed purchase shows up in
                    // Guide.IsTrialMode and is handled by Update.
                    Guide.ShowMarketplace(e.PlayerIndex);
                    return;
                }
            }
        }

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the game.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            const string message = "Are you sure you want leave Weldevik?";

            // Both the Exit entry and a cancel from the menu reach this method.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Only acceptance is subscribed, so this is the single path that ends the game from
            // the menu.
            ScreenManager.Game.Exit();
        }

        #endregion
    }
}
