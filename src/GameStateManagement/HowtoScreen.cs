/*
 * Shows the how-to-play image full screen over a background and closes itself when the controlling
 * player's gamepad B button is down. Content is loaded through a screen-owned ContentManager in
 * LoadContent and released with the SpriteBatch in UnloadContent. Drawing ends by darkening the
 * back buffer according to the transition, so the screen fades in over 1.5 seconds and out over
 * 0.5.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using snout;
namespace GameStateManagement
{
    class HowtoScreen : GameScreen
    {
        public const float SCROLL_SPEED = 0.2f;
        Texture2D background;
        Texture2D rules;
        Rectangle mainFrame;

        SpriteBatch spriteBatch;
        SpriteFont font;
        ContentManager content;


        private snout.TextureProvider tProvider;
        Sprite cSprite;

        private int boardSize = 0;
        private int difficulty = 0;

        private Random rand = new Random();
        public HowtoScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
            // Both textures are later stretched to mainFrame, the full viewport.
            background = content.Load<Texture2D>("backgrounds//blue");
            rules = content.Load<Texture2D>("backgrounds//howto_01");
            mainFrame = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);
            font = content.Load<SpriteFont>("menufont");
            // Resetting after loading keeps the load time from being counted as one long frame.
            ScreenManager.Game.ResetElapsedTime();
        }
        public override void UnloadContent()
        {
            content.Unload();
            spriteBatch.Dispose();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;

            // Indexed by the controlling player's number; ControllingPlayer.Value throws if the
            // screen was added without one.
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[playerIndex];

            // This checks the current button state rather than a new press, so it is true on every
            // update while B is held, including the first update after the screen opens.
            if (gamePadState.Buttons.B == ButtonState.Pressed)
            {               
                // Only this screen is exited; unlike the credits screen, no replacement screens
                // are loaded.
                ExitScreen();
            }
        }
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            // Both draws use full colour and the same rectangle, and the rules are drawn second so
            // they appear over the background.
            spriteBatch.Draw(background, mainFrame, null, Color.White, 0f, new Vector2(0f, 0f), SpriteEffects.None, 1f);
            spriteBatch.Draw(rules, mainFrame, null, Color.White, 0f, new Vector2(0f, 0f), SpriteEffects.None, 1f);
            spriteBatch.End();
            base.Draw(gameTime);
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
         }

    }
}
