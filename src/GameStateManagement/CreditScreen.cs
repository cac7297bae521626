/*
 * Shows a credits image over a dimmed background and hands control back to a freshly built
 * background and main menu when the controlling player newly presses A or B. Its textures come
 * from a screen-owned ContentManager created in LoadContent and released, together with the
 * SpriteBatch, in UnloadContent. Each draw finishes by darkening the back buffer in proportion to
 * how far the screen is through its transition.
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
    class CreditScreen : GameScreen
    {
        public const float SCROLL_SPEED = 0.2f;
        Texture2D background;
        Texture2D credits;
        Rectangle mainFrame;

        SpriteBatch spriteBatch;
        SpriteFont font;
        ContentManager content;


        private snout.TextureProvider tProvider;
        Sprite cSprite;

        private int boardSize = 0;
        private int difficulty = 0;

        private Random rand = new Random();
        public CreditScreen()
        {
            // Fades in over 1.5 seconds and out over 0.5; Draw reads the resulting
            // TransitionPosition and TransitionAlpha.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        public override void LoadContent()
        {
            // Created only on the first load, so a repeated LoadContent reuses the same manager.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
            background = content.Load<Texture2D>("backgrounds//savana_01");
            credits = content.Load<Texture2D>("backgrounds//credits");
            // Both textures are stretched to this full-viewport rectangle, so their aspect ratio
            // follows the screen's.
            mainFrame = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);
            // Resetting after loading keeps the time spent loading from being treated as one long
            // frame by the next update.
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

            // These arrays are indexed by the controlling player's number, taken from
            // ControllingPlayer.Value, which throws if the screen was added without a controlling
            // player.
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[playerIndex];

            // Only the controlling player's gamepad is read, and only a new press counts, so the A
            // that chose the credits and is still held does not leave them. The background and
            // main menu are rebuilt here rather than this screen simply exiting.
            PlayerIndex pressedBy;
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out pressedBy) ||
                input.IsNewButtonPress(Buttons.B, ControllingPlayer, out pressedBy))
            {

                // Goes through LoadingScreen with no controlling player, unlike the call that
                // opened this screen, which passed the selecting player.
                LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
            }
        }
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin();
            // The gray tint darkens the background beneath the credits; layer depth has no effect
            // because Begin() uses deferred sorting, so draw order alone decides what is on top.
            spriteBatch.Draw(background, mainFrame, null, Color.Gray, 0f, new Vector2(0f, 0f), SpriteEffects.None, 1f);
            // Drawn second at full colour so the credits sit over the background.
            spriteBatch.Draw(credits, mainFrame, null, Color.White, 0f, new Vector2(0f, 0f), SpriteEffects.None, 1f);
            spriteBatch.End();
            base.Draw(gameTime);
            // TransitionPosition is above zero while fading on or off; the fade amount is the
            // inverse of the alpha, e.g. alpha 255 gives 0 and alpha 55 gives 200.
            if (TransitionPosition > 0)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
         }

    }
}
