/*
 * Base for menus that hold a title and an ordered list of entries. HandleInput moves the selection
 * with up and down, wrapping at both ends, and plays a sound for each move; select goes to
 * OnSelectEntry and cancel goes to OnCancel. Subclasses fill MenuEntries and can override both
 * hooks. Update and Draw pass each entry whether it is selected, and Draw slides the list and the
 * title with the transition.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using snout;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Base class for the menus: a title over a list of entries, moved through with up and
    /// down, chosen with select and left with cancel, each with its menu sound.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// The order of the list is the order on screen, from top to bottom, and an entry's index
        /// is the value that selectedEntry takes.
        /// </summary>
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Starts at 0 even when the list is empty, which is why a select is checked against the
        /// count before it is used.
        /// </summary>
        protected int selectedEntry = 0;
        string menuTitle;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the list itself, so entries that subclasses add show up in input handling and
        /// drawing.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        #endregion

        #region Initialization

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// The selection wraps at both ends; an empty list (as LoadSaveScreen leaves it) offers
        /// nothing to move through or choose, but cancel still works.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Skips the modulo below when there are no entries, since % 0 on an int throws.
            if (menuEntries.Count > 0)
            {
                if (input.IsMenuUp(ControllingPlayer))
                {
                    // Adding Count - 1 keeps the value from going negative. With 4 entries, 0
                    // becomes (0 + 3) % 4 = 3, the last entry, and 2 becomes 1.
                    selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;
                    sounds.menuUp();
                }

                if (input.IsMenuDown(ControllingPlayer))
                {
                    // With 4 entries, 3 becomes (3 + 1) % 4 = 0, so moving down from the last
                    // entry goes to the first.
                    selectedEntry = (selectedEntry + 1) % menuEntries.Count;
                    sounds.menuDown();
                }
            }

            PlayerIndex playerIndex;

            // Select is tested first, and the else means a cancel in the same frame is ignored.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Stops an index that is out of range from reaching the list, as happens with an
                // empty menu.
                if (selectedEntry < menuEntries.Count)
                {
                    sounds.menuSelect();
                    OnSelectEntry(selectedEntry, playerIndex);
                }
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                sounds.menuCancel();
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// By default the entry itself handles the choice; a subclass can override this to act by
        /// index.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// By default cancel closes the menu with its half-second transition off.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Lets a menu entry's Selected event lead to OnCancel, as Back and Exit do.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Has the signature of an event handler, so it can be hooked to an entry's Selected
            // event.
            OnCancel(e.PlayerIndex);
        }

        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The base runs first so that IsActive below reflects this frame's state.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                // No entry is selected while the screen is leaving or covered, because IsActive is
                // false then.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(Consts.MENU_LEFT, Consts.MENU_TOP);

            // The entries slide in from the left and out to the right.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // The offset is squared. At a position of 0.5 it is 0.25, so the entries sit 64 pixels
            // to the left while coming on, or 128 pixels to the right while going off.
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);

                // Each entry gives its own height, so entries of different heights stack without
                // overlap.
                position.Y += menuEntry.GetHeight(this);
            }

            Vector2 titlePosition = new Vector2(Consts.MENU_TITLE_LEFT, Consts.MENU_TITLE_TOP);
            // The title rises by up to 100 pixels; at a position of 0.5 it is 25 pixels above its
            // place.
            titlePosition.Y -= transitionOffset * 100;

            Color titleColor = new Color(Color.White.R, Color.White.G, Color.White.B, TransitionAlpha);

            // Drawn at scale 1.25 with no rotation and with its origin at the top left.
            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   Vector2.Zero, 1.25f, SpriteEffects.None, 0);

            // One Begin and End wraps the title and every entry, so the entries draw while this
            // batch is open.
            spriteBatch.End();
        }

        #endregion
    }
}
