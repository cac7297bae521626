using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using snout;

namespace GameStateManagement
{
    /// <summary>
    /// Menu with entries that open the Controls and Rules screens.
    /// </summary>
    class HowtoMenuScreen : MenuScreen
    {

        MenuEntry controlMenuEntry;
        MenuEntry rulesMenuEntry;
        /// <summary>
        /// These static fields are not used by this menu's entries.
        /// </summary>
        static String[] volumes = new String[] {"Off", "Low", "Medium", "High"};
        static int currentSound = Sounds.Instance.soundVolume;
        static int currentMusic = Sounds.Instance.musicVolume;
        static bool allowCheat = true;
        
        public HowtoMenuScreen() : base("How To")
        {

            IsPopup = false;

            // Create our menu entries.
            controlMenuEntry = new MenuEntry(string.Empty);
            rulesMenuEntry = new MenuEntry(string.Empty);

            // Hook up menu event handlers.
            SetMenuEntryText();

            MenuEntry backMenuEntry = new MenuEntry("Back");
            controlMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(controlMenuEntrySelected);
            rulesMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(rulesMenuEntrySelected);
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(controlMenuEntry);
            MenuEntries.Add(rulesMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }


        /// <summary>
        /// Fills in the text of the how-to menu entries.
        /// </summary>
        void SetMenuEntryText()
        {
            
            controlMenuEntry.Text = "Controls";
            rulesMenuEntry.Text = "Rules";
            

          
        }


        #region Handle Input

        /// <summary>
        /// Event handler for when the Controls menu entry is selected.
        /// </summary>
        void controlMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The new screen takes this menu's controlling player; ControlScreen reads
            // ControllingPlayer.Value, so one must be set.
            ScreenManager.AddScreen(new ControlScreen(), ControllingPlayer);
            
        }



        /// <summary>
        /// Event handler for when the Rules menu entry is selected.
        /// </summary>
        void rulesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HowtoScreen(), ControllingPlayer);
         }

      


        #endregion



    }
}
