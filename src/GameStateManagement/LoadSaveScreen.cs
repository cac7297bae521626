/*
 * Loads or saves the board in one of three slots, chosen by the action string the constructor
 * receives. Picking a slot only records it and sets a flag. Update then works as a per-frame state
 * machine: it clears or rebuilds the slot menu according to trial mode and sign-in, asks the Guide
 * for a storage device, and waits for the callback to store that device. After that it reads the
 * slot info first and only then runs the pending load or save. The async result, the device and
 * the slot info live on Board.Instance.saves and are shared with the rest of the game. Each load
 * or save attempt ends by closing the screen.
 */
using System;
using System.Text;

using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


using snout;

namespace GameStateManagement
{
    class LoadSaveScreen : MenuScreen
    {
        public const float SCROLL_SPEED = .2f;

        Texture2D background;

        Rectangle mainFrame;

        SpriteBatch spriteBatch;
        SpriteFont font;

        ContentManager content;

        Random rand = new Random();

        /// <summary>
        /// requestedStorageDevice turns true once the selector call has started, and
        /// storageDeviceAssigned is set only by the selector callback.
        /// </summary>
        bool requestedStorageDevice;
        bool storageDeviceAssigned;
        /// <summary>
        /// GameLoadRequested is set by any slot choice, whatever the action is, and it is cleared
        /// only once a connected device exists and the work has been dispatched.
        /// </summary>
        bool GameLoadRequested;
        bool doneInitialLoad;
        /// <summary>
        /// InfoLoadRequested takes precedence: while it is set, Update reads slot info and ignores
        /// a pending load or save.
        /// </summary>
        bool InfoLoadRequested;
        bool hasProfile;
        bool isTrial;
        /// <summary>
        /// -1 means no player has been seen yet, so the first frame is never counted as a change of
        /// player.
        /// </summary>
        int oldPlayerIndex = -1;
        
        /// <summary>
        /// A value other than "load" or "save" leaves the title as "unknown", and a slot choice
        /// then clears its flag without doing anything.
        /// </summary>
        String action = "unknown";
        String title = "unknown";
        String slot = "A";

        public LoadSaveScreen(String act)
            : base("Game Files")
        {
            action = act;
            IsPopup = true;

            // The shared result and device are cleared so this screen waits for its own selector
            // callback before any device use.
            Board.Instance.saves.result = null;
            Board.Instance.saves.device = null;

            createMenu();




            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // With this flag false, the first signed-in, non-trial Update requests the slot info.
            doneInitialLoad = false;

        }

        private void createMenu()
        {
            MenuEntry aMenuEntry = new MenuEntry("Game A");
            MenuEntry bMenuEntry = new MenuEntry("Game B");
            MenuEntry cMenuEntry = new MenuEntry("Game C");


            aMenuEntry.Selected += SaveASelected;
            bMenuEntry.Selected += SaveBSelected;
            cMenuEntry.Selected += SaveCSelected;

            MenuEntries.Add(aMenuEntry);
            MenuEntries.Add(bMenuEntry);
            MenuEntries.Add(cMenuEntry);


            // Resets the flags that gate device use, so the selector is asked for anew; Update calls
            // this again whenever the menu has been emptied, just after it requested the slot info.
            storageDeviceAssigned = false;
            requestedStorageDevice = false;


        }


        public override void LoadContent()
        {

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");


            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);

            background = content.Load<Texture2D>(@"backgrounds//blue");

            mainFrame = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

            font = content.Load<SpriteFont>("menufont");

            //the following line ignores the time it takes to load screens from the drawing
            ScreenManager.Game.ResetElapsedTime();

        }

        public override void UnloadContent()
        {
            content.Unload();
            spriteBatch.Dispose();
        }



    
        /// <summary>
        /// The three slot handlers differ only in the letter they record, and Update performs the
        /// work on a later frame.
        /// </summary>
        void SaveASelected(object sender, PlayerIndexEventArgs e)
        {

            slot = "A";
            GameLoadRequested = true;
            
        }

        void SaveBSelected(object sender, PlayerIndexEventArgs e)
        {
 
            slot = "B";
            GameLoadRequested = true;


        }

        void SaveCSelected(object sender, PlayerIndexEventArgs e)
        {

            slot = "C";
            GameLoadRequested = true;

        }

        




        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            //check if trial mode
            isTrial = (Board.Instance.saves.getTrial());

            int playerIndex = 0;
            SignedInGamer sig = null;
           
            // Any exception in this block leaves sig null, so that frame takes the not-signed-in
            // branch below.
            try
            {
                playerIndex = (int)ControllingPlayer.Value;
                sig = Gamer.SignedInGamers[playerIndex];

                // reset profile stats
                if (oldPlayerIndex > -1 && oldPlayerIndex != playerIndex)
                {
                    // If the controlling player changes, the screen asks for fresh slot info and
                    // closes, so it does not go on showing the earlier player's slots.
                    InfoLoadRequested = true;
                    this.ExitScreen();
                }
                oldPlayerIndex = playerIndex;
            }
            catch { }


            // Trial mode and a missing profile both empty the menu and clear doneInitialLoad, so a
            // later signed-in, non-trial frame rebuilds the menu and reads the info again.
            if (isTrial)
            {
          
                hasProfile = false;
                doneInitialLoad = false;
          
                MenuEntries.Clear();
                // The selection goes back to the first entry so the index stays valid when the
                // menu is refilled.
                selectedEntry = 0;
                


            }
            else if (sig != null) //set up menu when signed in
            {
        
                hasProfile = true;

                // Slot info is requested once per sign-in, on the first signed-in frame.
                if (doneInitialLoad == false)
                {
                    InfoLoadRequested = true;
                    doneInitialLoad = true;
                }


                if (MenuEntries.Count == 0)
                    createMenu();


            }
            else //reset everything
            {
           
                hasProfile = false;
                doneInitialLoad = false;
     
                MenuEntries.Clear();
                selectedEntry = 0;
                



            }


            // The title is set from the action on every frame, and DrawControls shows it at double
            // scale.
            if (action.Equals("load"))
            {
                title = "Load game data";
            }
            else if (action.Equals("save"))
            {
                title = "Save game data";
            }

            // Device work happens only while this screen is active. Flags set while it is inactive
            // wait until it is active again.
            if (IsActive)
            {
                // The selector is asked for once per built menu. If the call throws, the flag stays
                // false and the request is retried next frame.
                if (requestedStorageDevice == false)
                {
                    try
                    {
                        // The call returns at once, and StorageDeviceSelectorCallback stores the
                        // device later.
                        Board.Instance.saves.result = Guide.BeginShowStorageDeviceSelector((PlayerIndex)
                        ControllingPlayer, StorageDeviceSelectorCallback, null);
                        requestedStorageDevice = true;
                    }
                    catch { }
                }

                if (storageDeviceAssigned)
                {
                   
                    if (InfoLoadRequested)
                    {
                       
                        // A missing or disconnected device leaves InfoLoadRequested set, so the
                        // read is tried again on each frame. An exception during the read closes
                        // the screen instead.
                        if (Board.Instance.saves.device != null && Board.Instance.saves.device.IsConnected)
                        {
                        
                            try
                            {
                                //loads basic info about the games
                                Board.Instance.saves.loadInfo();

                                // The flag is cleared only after loadInfo returns without
                                // throwing.
                                InfoLoadRequested = false;
                            }
                            catch { this.ExitScreen(); }
                        }
                    }
                    else if (GameLoadRequested)
                    {
                        if (Board.Instance.saves.device != null && Board.Instance.saves.device.IsConnected)
                        {


                            // The action string decides the direction: "load" reads the chosen
                            // slot into the board, and "save" writes the board into it.
                            if (action.Equals("load"))
                            {
                                //actually reads from HD
                                GetSavedData();
                            }
                            else if (action.Equals("save"))
                            {
                                //actually writes to HD
                                SaveGameData();
                            }
                            // The flag is cleared after whichever branch ran, or after neither, so
                            // each slot choice is acted on at most once.
                            GameLoadRequested = false;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The callback stores the chosen device and marks it assigned. A null or unfinished result
        /// leaves the flag false, and because requestedStorageDevice is already true, no new
        /// request is made until createMenu runs again.
        /// </summary>
        void StorageDeviceSelectorCallback(IAsyncResult result)
        {
            if (result != null)
            {
                if (result.IsCompleted)
                {
                    // The stored device can be null, so Update checks it for null and for a
                    // connection before each use. In that case the requests just stay pending.
                    Board.Instance.saves.device = Guide.EndShowStorageDeviceSelector(result);
                    storageDeviceAssigned = true;
                }
            }
        }


        void GetSavedData()
        {

            try
            {

                // A load error is told in a message box; the screen closes either way.
                Board.Instance.loadBoard(ControllingPlayer.Value, slot);

            }
            catch { ScreenManager.AddScreen(new MessageBoxScreen("Your game could not be loaded."), ControllingPlayer); }
            this.ExitScreen();


        }


        void SaveGameData()
        {
            // The slot labels as they were, put back when the save fails.
            Saves.GameInfo shownInfo = Board.Instance.saves.gi.Copy();

            try
            {   String difficulty = "Easy";
                // The difficulty label comes from the board width: 6 gives Medium, 7 gives Hard,
                // and any other width gives Easy, so a width of 5 or 8 is stored as Easy.
                if (Board.Instance.boardWidth == 6) difficulty = "Medium";
                else if (Board.Instance.boardWidth == 7) difficulty = "Hard";

              if (slot.Equals("A"))
                {
                    Board.Instance.saves.gi.aDiff = difficulty;
                    // The raw play time is turned into display text by TSToString, for example
                    // 3725 becomes 01:02:05.
                    Board.Instance.saves.gi.aTime = TSToString(Board.Instance.playTime);


                }  
              else if (slot.Equals("B"))
                {
                    Board.Instance.saves.gi.bDiff = difficulty;
                    Board.Instance.saves.gi.bTime = TSToString(Board.Instance.playTime);

                }
              else if (slot.Equals("C"))
                {
                    Board.Instance.saves.gi.cDiff = difficulty;
                    Board.Instance.saves.gi.cTime = TSToString(Board.Instance.playTime);
                }
              // The slot's label and time are stored in the info before saveBoard is called. Any
              // exception skips the rest: the labels go back, a message box tells of it, and the
              // screen still closes.
              Board.Instance.saveBoard(ControllingPlayer.Value, slot);

            }
                catch
                {
                    Board.Instance.saves.gi = shownInfo;
                    ScreenManager.AddScreen(new MessageBoxScreen("Your game could not be saved."), ControllingPlayer);
                }



       this.ExitScreen();


        }


        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            // A black tint multiplies every texel's colour to zero, so the background is drawn as
            // black at the texture's own alpha.
            spriteBatch.Draw(background, mainFrame, null, Color.Black, 0.0f, new Vector2(0, 0), SpriteEffects.None, 1);


            DrawControls();

            spriteBatch.End();


            base.Draw(gameTime);


            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        void DrawControls()
        {

            spriteBatch.DrawString(font, title, new Vector2(300, 200), Color.GhostWhite,
            0.0f, Vector2.Zero, 2f, SpriteEffects.None, 1.0f);


            // The trial message and the sign-in message each replace the slot rows. The title
            // above them is drawn in every case.
            if (isTrial == true)
            {
                
                spriteBatch.DrawString(font, "Please purchase WELDEVIK", new Vector2(320, 385), Color.GhostWhite,
                0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);

                spriteBatch.DrawString(font, "to load and save your game.", new Vector2(200, 455), Color.GhostWhite,
                0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);


                return;
            }
            else if (hasProfile == false)
            {

                
                spriteBatch.DrawString(font, "Please sign in a profile", new Vector2(300, 385), Color.GhostWhite,
                0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);

                spriteBatch.DrawString(font, "to load and save your game.", new Vector2(200, 455), Color.GhostWhite,
                0.0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1.0f);

                return;
            }

            // The slot rows sit at y 385, 420 and 455. Each row shows that slot's difficulty at x
            // 500 and its time at x 900, taken from the shared info.
            spriteBatch.DrawString(font, Board.Instance.saves.gi.aDiff, new Vector2(500, 385), Color.GhostWhite);
            spriteBatch.DrawString(font, Board.Instance.saves.gi.aTime, new Vector2(900, 385), Color.GhostWhite);

            spriteBatch.DrawString(font, Board.Instance.saves.gi.bDiff, new Vector2(500, 420), Color.GhostWhite);
            spriteBatch.DrawString(font, Board.Instance.saves.gi.bTime, new Vector2(900, 420), Color.GhostWhite);

            spriteBatch.DrawString(font, Board.Instance.saves.gi.cDiff, new Vector2(500, 455), Color.GhostWhite);
            spriteBatch.DrawString(font, Board.Instance.saves.gi.cTime, new Vector2(900, 455), Color.GhostWhite);

        }

        /// <summary>
        /// The text is built right to left by inserting at the front: seconds, then minutes, then
        /// hours. The int cast drops fractions, so 3725.9 becomes 3725 seconds, which is 1 h 2 min
        /// 5 s and gives "01:02:05".
        /// </summary>
        static String TSToString(float time)
        {

            TimeSpan playTime = new TimeSpan(0, 0, (int)time);

            StringBuilder b = new StringBuilder();

            if (playTime.Seconds < 10)
                b.Insert(0, ":0" + playTime.Seconds);
            else
                b.Insert(0, ":" + playTime.Seconds);


            if (playTime.Minutes < 10)
                b.Insert(0, ":0" + playTime.Minutes);
            else
                b.Insert(0, ":" + playTime.Minutes);

            // Whole days are folded into the hours, so 90000 seconds (1 day and 1 hour) gives
            // "25:00:00" rather than "01:00:00". Hours of 100 or more simply take more digits.
            int hours = playTime.Hours + (playTime.Days * 24);
            if (hours < 10)
                b.Insert(0, "0" + hours);
            else
                b.Insert(0, hours);

            return b.ToString();

        }


        static string[] difficultys ={ "Easy", "Medium", "Hard"};
    }
}
