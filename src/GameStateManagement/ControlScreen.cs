/*
 * Shows a full-window controls chart over the screens below it. LoadContent makes the screen's own
 * content manager and sprite batch, then loads a background, an overlay image and a font. Each
 * Draw stretches both images over the viewport, writes fixed labels on top, and fades toward black
 * while the screen is moving on or off. Input reads only the controlling player's gamepad, and B
 * closes the screen. UnloadContent releases the content and the sprite batch, so LoadContent must
 * run before any Draw.
 */
using System;

using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Input;


namespace GameStateManagement
{
    class ControlScreen : GameScreen
    {
        public const float SCROLL_SPEED = .2f;

        Texture2D background;

        Texture2D controls;

        Rectangle mainFrame;

        SpriteBatch spriteBatch;
        SpriteFont font;
        

        ContentManager content;
        snout.TextureProvider tProvider;

        snout.Sprite cSprite;
        Random rand = new Random();
        int boardSize;
        int difficulty;

        public ControlScreen()
        {
            
            // The screen takes 1.5 seconds to transition on and 0.5 seconds to transition off.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

        }


        public override void LoadContent()
        {

            // The content manager is made only on the first load, so a later LoadContent reuses it
            // and its root is the Content folder.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            
            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);

            background = content.Load<Texture2D>(@"backgrounds//blue");
            controls = content.Load<Texture2D>(@"backgrounds//controll");
            
            // The frame matches the viewport, so both images are stretched to the window size
            // whatever their own pixel size.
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


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // The controlling player's index picks that player's keyboard and gamepad states from
            // the input snapshot, and only the gamepad state is read below.
            int playerIndex = (int)ControllingPlayer.Value;
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];


            // This tests whether B is held, not whether it was just pressed, so any frame in which
            // B is down closes the screen.
            if (gamePadState.Buttons.B == ButtonState.Pressed)
            {
                ExitScreen();
            }

        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();

            // Both images use the same frame and layer depth, and Begin() is called with no sort
            // mode, so call order puts the overlay above the background.
            spriteBatch.Draw(background, mainFrame, null, Color.White, 0.0f, new Vector2(0, 0), SpriteEffects.None, 1);
            spriteBatch.Draw(controls, mainFrame, null, Color.White, 0.0f, new Vector2(0, 0), SpriteEffects.None, 1);
            
            
            DrawControls();

            spriteBatch.End();


            base.Draw(gameTime);


            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }

        void DrawControls()
        {
            // The positions are fixed pixels laid out for the 1280x720 back buffer that Game1
            // requests, so they do not move with the viewport size.
            spriteBatch.DrawString(font, "Rotate Right", new Vector2(760, 110), Color.GhostWhite);
            spriteBatch.DrawString(font, "Rotate Left", new Vector2(240, 110), Color.GhostWhite);
            spriteBatch.DrawString(font, "Move Cursor", new Vector2(300, 530), Color.GhostWhite);
            spriteBatch.DrawString(font, "Cheat", new Vector2(900, 220), Color.GhostWhite);
            spriteBatch.DrawString(font, "Pickup / Drop", new Vector2(840, 480), Color.GhostWhite);
        }
    }
}
