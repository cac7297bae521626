using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using snout;

namespace GameStateManagement
{
    /// <summary>
    /// Cycles sound and music volume through four levels. The levels are static, so they persist
    /// between visits to the screen.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {

        MenuEntry soundMenuEntry;
        MenuEntry musicMenuEntry;
        /// <summary>
        /// The index into this array is the volume level passed to Sounds: 0 Off to 3 High.
        /// </summary>
        static String[] volumes = new String[] {"Off", "Low", "Medium", "High"};
        /// <summary>
        /// Read once, when the class is first used; changes made to Sounds elsewhere afterwards are
        /// not reflected here.
        /// </summary>
        static int currentSound = Sounds.Instance.soundVolume;
        static int currentMusic = Sounds.Instance.musicVolume;
        static bool allowCheat = true;
        
        public OptionsMenuScreen(bool popup) : base("Options")
        {

            IsPopup = false;

            // Create our menu entries.
            soundMenuEntry = new MenuEntry(string.Empty);
            musicMenuEntry = new MenuEntry(string.Empty);

            // Hook up menu event handlers.
            SetMenuEntryText();

            MenuEntry backMenuEntry = new MenuEntry("Back");
            soundMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(soundMenuEntrySelected);
            musicMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(musicMenuEntrySelected);
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(soundMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }


        /// <summary>
        /// Fills in the latest values for the options screen menu text.
        /// </summary>
        void SetMenuEntryText()
        {
            
            soundMenuEntry.Text = "Sound  : " + volumes[currentSound];
            musicMenuEntry.Text = "Music  : " + volumes[currentMusic];
            

          
        }


        #region Handle Input

        /// <summary>
        /// Event handler for when the Sound menu entry is selected.
        /// </summary>
        void soundMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Wraps after High: 3 + 1 mod 4 gives 0, which is Off.
            currentSound = (currentSound + 1) % volumes.Length;
            Sounds.Instance.setSoundVolume(currentSound);
            SetMenuEntryText();
        }



        /// <summary>
        /// Event handler for when the Music menu entry is selected.
        /// </summary>
        void musicMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            currentMusic = (currentMusic + 1) % volumes.Length;
            Sounds.Instance.setMusicVolume(currentMusic);
            SetMenuEntryText();
        }

        void cheatMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            allowCheat = (allowCheat == true)? false : true;
            SetMenuEntryText();
        }


        #endregion


        public override void Draw(GameTime gameTime)
        {
              // Fading with alpha 0 while active leaves the back buffer unchanged.
              if (IsActive) this.ScreenManager.FadeBackBufferToBlack(0);

            // Draw the menu.
            base.Draw(gameTime);
        }

    }
}
