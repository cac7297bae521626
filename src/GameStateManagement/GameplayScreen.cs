using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Text;
using snout;
 
namespace GameStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields
  
        // for stats
        public const int SCORE_X = 820;
        public const int SCORE_Y = 120;

        /// <summary>
        /// The stick must pass 0.8 of full deflection on an axis to count as a step; for example,
        /// 0.5 does nothing and 0.9 moves.
        /// </summary>
        public const float DEAD_ZONE = 0.8f;
        private const int RENDERTARGET_WIDTH = 512;
        private const int RENDERTARGET_HEIGHT = 512;

        #region main content
        Texture2D background;
        Rectangle mainFrame;
       /// <summary>
       /// Shared board instance, so LoadContent must clear it before reinitialising or the previous
       /// game's state carries over.
       /// </summary>
       private Board board = Board.Instance; 
       
        
        // drawing the background
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
 
       
        
        SpriteFont font;
        RenderTarget2D renderTarget;
        Texture2D boardMap;
        ContentManager content;
        private TextureProvider tProvider;
        Sprite cSprite;
        Random rand = new Random();

        private int boardSize;
        #endregion
       
  

        private int difficulty;

        // win video
        Video myVideoFile;
        VideoPlayer videoPlayer;


        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen(int size, int difficult)
        {

            // Board side from the chosen size: 0 gives 4, 1 gives 6, 3 gives 10. Size 2 would give
            // 8, which is replaced by 7, so the side is never 8. The board is always square.
            boardSize = size * 2 + 4;
            if (boardSize == 8)
                boardSize = 7;

            difficulty = difficult;

            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            
            // Create video player
            videoPlayer = new VideoPlayer();

        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // The manager is created only once, so repeat loads reuse it. UnloadContent releases
            // everything loaded through it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
            renderTarget = new RenderTarget2D(ScreenManager.GraphicsDevice, RENDERTARGET_WIDTH, RENDERTARGET_HEIGHT, false, ScreenManager.GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);

            // reset everything
            board.clear();
            // Board fields are assigned after Initialize and before board.LoadContent is called.
            board.Initialize(boardSize, boardSize, difficulty);
            board.screenManager = ScreenManager;
            board.spriteBatch = spriteBatch;
            board.renderTarget = renderTarget;
          
            // load content
            background = content.Load<Texture2D>(@"backgrounds//africa_02");

            mainFrame = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);
            board.LoadContent(content);
            sounds.startGameMusic();
            
            // load stats
            font = content.Load<SpriteFont>("menufont");

            // Slot order matters because Draw indexes by number: 0..3 are the flying icons, 4 the
            // stats bar, 5 the win banner and 6 the return prompt.
            tProvider = new TextureProvider(7);
            tProvider.LoadTexture(content, 0, @"icons//ba_01");
            tProvider.LoadTexture(content, 1, @"icons//ba_02");
            tProvider.LoadTexture(content, 2, @"icons//ba_03");
            tProvider.LoadTexture(content, 3, @"icons//ba_04");
            tProvider.LoadTexture(content, 4, @"score");
            tProvider.LoadTexture(content, 5, @"icons//youwin");
            tProvider.LoadTexture(content, 6, @"icons//return");



            // load the win stuff
            cSprite = new Sprite();
            cSprite.textureNum = 0;
            cSprite.textureProvider = tProvider;
            cSprite.AlphaValue = 128;
            // The pivot is taken from texture 0 and kept when textureNum later switches to 1..3.
            cSprite.RotateCenter = new Vector2(tProvider.Textures[0].Width / 2, tProvider.Textures[0].Height / 2);
            cSprite.Position = new Vector2(200, 300);
            
            myVideoFile = content.Load<Video>(@"video/cheer");


            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
            spriteBatch.Dispose();
            renderTarget.Dispose();
            videoPlayer.Dispose();
        }


     
      
        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);


           
            // Play time only accrues while this screen is active, so time spent paused or covered
            // is not counted.
            if (IsActive)
            {
                float time =  (float)gameTime.ElapsedGameTime.TotalSeconds;
                
                // check the status of the board, keeps the gameplay flow
                board.testBoard();

                // track the playTime unless the game has been won. This stops the game stats
                // screen from updating.
                if (!board.isWinner)
                    board.playTime += time;
                
                 // Restarts the video whenever it is stopped while the board is won. This also
                 // covers the first winning frame, where the player has not started yet.
                 if (board.isWinner && (videoPlayer.State == MediaState.Stopped))
                        videoPlayer.Play(myVideoFile); // play the video


              
            }
        }



        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");


            #region Pausing
            // Value throws if the screen was added without a controlling player.
            int controller = (int) ControllingPlayer.Value;
            KeyboardState keyboardState = input.CurrentKeyboardStates[controller];
            GamePadState gamePadState = input.CurrentGamePadStates[controller];

            // A pad that was never connected does not count as a disconnect, so it cannot keep
            // forcing the pause menu.
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                         input.GamePadWasConnected[controller];

            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                // if is the end of the game then don't go to the pause menu
                if (!board.isWinner) ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
                // Returns even after a win, so pause input is swallowed rather than falling
                // through to the win handling.
                return;
            }
            #endregion

            // Once won, only B is read and all board input is ignored.
            if (board.isWinner) // if a win then allow a return to main menu
            {
                if (gamePadState.Buttons.B == ButtonState.Pressed)
                {
                    sounds.stopGameMusic();
                    sounds.startMenuMusic();
                    
                    // Stop the video so it does not keep playing behind the menu.
                    if (videoPlayer.State == MediaState.Playing)
                        videoPlayer.Stop();
                    LoadingScreen.Load(ScreenManager, false, null,
                                       new BackgroundScreen(),
                                       new MainMenuScreen());
                }
                    return;
             }
           
            // While A is still held from the previous screen, the whole frame's input is skipped,
            // and reenterScreen stays set until A is released.
            if (board.reenterScreen && gamePadState.Buttons.A == ButtonState.Pressed)
            {
                // do nothing if reentring screen and user hasn't released the keys
            }
            else
            {
                // Otherwise move the player position.
                board.pickDropPiece(gamePadState.Buttons.A);
                board.toggleCheatShow(gamePadState.Buttons.Y);

                int direction_x = 0;
                int direction_y = 0;

                float thumbstickXMagnitude = gamePadState.ThumbSticks.Left.X;
                // Negated because stick Y is positive upward while board y grows downward,
                // matching DPad Up giving -1.
                float thumbstickYMagnitude = -gamePadState.ThumbSticks.Left.Y;

                if (thumbstickXMagnitude > DEAD_ZONE)
                    direction_x = 1;
                if (thumbstickXMagnitude < - DEAD_ZONE)
                    direction_x = -1;
                if (thumbstickYMagnitude > DEAD_ZONE)
                    direction_y = 1;
                if (thumbstickYMagnitude < -DEAD_ZONE)
                    direction_y = -1;

                #region controller
                // position movement
                if (gamePadState.DPad.Up > 0)
                    direction_y = -1;

                if (gamePadState.DPad.Down > 0)
                    direction_y = 1;

                if (gamePadState.DPad.Left > 0)
                    direction_x = -1;

                if (gamePadState.DPad.Right > 0)
                    direction_x = 1;
                #endregion

                // rotation 
                float leftTrigger = gamePadState.Triggers.Left;
                float rightTrigger = gamePadState.Triggers.Right;

                // update position and rotation
                board.moveCursor(direction_x, direction_y);
                board.rotatePiece(leftTrigger, rightTrigger);

                #region update sound
                // update pitch of sound from joystick
                sounds.setPitch(gamePadState.ThumbSticks.Right.Y);
                #endregion

                // Cleared only after a frame with normal input.
                board.reenterScreen = false;


            } // end keystate is ok 
       
        }

        #endregion


        #region Draw




        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Uses total game time, so the animations keep running regardless of elapsed-frame
            // length.
            double time = gameTime.TotalGameTime.TotalSeconds;

            // used for the winner being displayed
            float wobble =  (float)Math.Sin(time * 5.0) * 1;
            float rot =  (float)Math.Sin(time * 4.0) * 20;
            float alpha = (float)Math.Sin(time * 1.0) * 32;
            float scale = Math.Abs((float)Math.Sin(time / 6.0)*1.5f) + 0.5f;

            // position of the flying Flipped Off icons
            int x, y ;
            float dirX, dirY, spX, spY;

            int num;

           // if the sprite is completely transparent, then reset it to and reinit
           if (alpha < 0)
           {
               // x falls in 200..999 and y in 100..599.
               x = rand.Next(800) + 200;
               y = rand.Next(500) + 100;

               // Direction and speed components each fall in [-1, 1).
               dirX = ((float)rand.NextDouble() * 2 - 1);
               dirY = ((float)rand.NextDouble() * 2 - 1);
               spX = ((float)rand.NextDouble() * 2 - 1);
               spY = ((float)rand.NextDouble() * 2 - 1);
               
               // Picks one of the four icon textures in slots 0..3.
               num = rand.Next(4);
               int flipH = rand.Next(2);

               if (flipH == 0)
                   cSprite.Effect = SpriteEffects.None;
               else
                   cSprite.Effect = SpriteEffects.FlipHorizontally;

               cSprite.textureNum = num;
               cSprite.Position = new Vector2(x, y);
               cSprite.Direction = new Vector2(dirX, dirY);
               cSprite.Speed = new Vector2(spX, spY);
           }




            // draw the pretty background
            spriteBatch.Begin();
            // The background is mirrored and drawn at layer depth 1.
            spriteBatch.Draw(background, mainFrame, null, Color.White, 0, new Vector2(0,0), SpriteEffects.FlipHorizontally, 1f);
                   
            // stats bar
            spriteBatch.Draw(tProvider.Textures[4], new Vector2(SCORE_X, SCORE_Y), 
                new Rectangle(0, 0, tProvider.Textures[4].Width, tProvider.Textures[4].Height),
                 new Color(255, 255, 255, 
                 128), MathHelper.ToRadians(0), 
                 new Vector2(0, 0), 1f, SpriteEffects.None, 0);

            // all the info
            DrawStats();

            board.drawBoard(spriteBatch, gameTime);


            // we are out of business, lets cheer
            if (board.isWinner)
            {

                // If we are a winner then display the video
                if (videoPlayer.State == MediaState.Playing)
                {
                    // Draw the video
                    spriteBatch.Draw(videoPlayer.GetTexture(),
                             new Vector2(0, -240), new Rectangle(0,0,myVideoFile.Width, myVideoFile.Height),
                              new Color(255, 255, 255,
                              128), 0f,
                              Vector2.Zero,2f, SpriteEffects.None, 0);

                }
                // the winner display

                DrawWinner(wobble, rot);
            }
           
            else
            {
                // draw the flying sprite
                cSprite.Update();
                cSprite.Scale = new Vector2(scale, scale);
                cSprite.AlphaValue = (int)alpha;
                cSprite.Draw(spriteBatch);
            }

            spriteBatch.End();

            base.Draw(gameTime);

            // If the game is transitioning between screens, it will look
            // better to darken the entire backbuffer rather than just fading
            // the game screen.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }


        private void DrawStats()
        {
            spriteBatch.DrawString(font, "Play Time", new Vector2(870, 160), Color.GhostWhite);
            spriteBatch.DrawString(font, TSToString(board.playTime), new Vector2(878, 200), Color.GhostWhite);

            spriteBatch.DrawString(font, "Moves", new Vector2(870, 280), Color.GhostWhite);
            // Right-aligns the number to x = 1040; a 30-pixel-wide string is drawn at 1010.
            int xOffset = (int)font.MeasureString(board.numMoves.ToString()).X;
            spriteBatch.DrawString(font, board.numMoves.ToString(), new Vector2(1040 - xOffset, 320), Color.GhostWhite);

            // The cheat count is shown only once at least one cheat was used.
            if (board.numCheats > 0)
            {
                spriteBatch.DrawString(font, "Cheated", new Vector2(870, 400), Color.GhostWhite);
                xOffset = (int)font.MeasureString(board.numCheats.ToString()).X;
                spriteBatch.DrawString(font, board.numCheats.ToString(), new Vector2(1040 - xOffset, 440), Color.GhostWhite);
            }
        }

        /// <summary>
        /// The banner rotates about (300, 50) in texture space.
        /// </summary>
        private void DrawWinner(float scale, float rot)
        {
            // draw you won
            spriteBatch.Draw(tProvider.Textures[5], new Vector2(640, 300),
               new Rectangle(0, 0, tProvider.Textures[5].Width, tProvider.Textures[5].Height),
                new Color(255, 255, 255,
                255),
                MathHelper.ToRadians(rot), new Vector2(300, 50), new Vector2(1.5f + scale / 2, 1.5f + scale / 2), SpriteEffects.None, 0);

            // draw return
            spriteBatch.Draw(tProvider.Textures[6], new Vector2(200, 550),
            new Rectangle(0, 0, tProvider.Textures[6].Width, tProvider.Textures[6].Height),
             new Color(255, 255, 255,
             255),
             MathHelper.ToRadians(0), new Vector2(0, 0), 1f, SpriteEffects.None, 0);
        }



        #endregion

        #region Playtime

        /// <summary>
        /// Unpadded, unlike TSToString: 1 h 5 min 3 s gives "1:5:3".
        /// </summary>
        private string TimeSpanToString(TimeSpan t)
        {
           return t.Hours + ":" + t.Minutes + ":" + t.Seconds;
        }

        /// <summary>
        /// Converts secconds into string with hours:minutes:seconds
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        #region time stats
        private static string TSToString(float time)
        {

            // Fractional seconds are truncated; for example, 3725.9 gives "01:02:05".
            TimeSpan ts = new TimeSpan(0, 0, (int)time);
            StringBuilder sb = new StringBuilder();

            // The string is built right to left by inserting at index 0.
            if (ts.Seconds < 10)
                sb.Insert(0, ":0" + ts.Seconds.ToString());
            else
                sb.Insert(0, ":" + ts.Seconds.ToString());

            if (ts.Minutes < 10)
                sb.Insert(0, ":0" + ts.Minutes.ToString());
            else
                sb.Insert(0, ":" + ts.Minutes.ToString());


            // Days fold into hours, so 25 hours reads "25:00:00" and 100 hours reads "100:00:00".
            int hours = ts.Hours + ts.Days * 24;
            if (hours < 10)
                sb.Insert(0, "0" + hours.ToString());
            else
                sb.Insert(0, hours.ToString());

            return sb.ToString();
        }
        #endregion
        #endregion

        
    
    }
}
