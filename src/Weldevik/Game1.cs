/*
 * Sets up a windowed 1280x720 game and the shared sound system, then shows a splash: a full-window
 * picture with a second image drawn over it in pieces by SpriteExploder. Timing is read from
 * TotalGameTime.Seconds. Once that reaches 3, the pieces begin updating and the menu music starts.
 * At 4 the screen manager component is added with a background screen and the main menu, and the
 * splash stops drawing. Each frame also copies the Guide's trial-mode flag into the shared save
 * data.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GameStateManagement;


using snout;

namespace Weldevik
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        //time for playing music
        public const float MUSIC_START = 2.0f; //2 sec
        /// <summary>
        /// This is the number of seconds the splash is shown before its pieces start moving and the
        /// menu music starts.
        /// </summary>
        public const float SPLASH_SHOW = 3.0f;

        public const string TITLE = "Weldevik";
        public const string SPLASH_BACKGROUND = @"backgrounds//point_break";
        public const string MAIN_BACKGROUND = @"backgrounds//weldevik_01";

        /// <summary>
        /// Each splash piece is a square of this many pixels, and the value is passed for both
        /// piece width and piece height.
        /// </summary>
        public const int PIECE_SIZE = 16;





        SpriteBatch spriteBatch;
        Rectangle mainFrame;

        Texture2D backgroundTexture;
        Texture2D mainTexture;

        ScreenManager screenManager;
        GraphicsDeviceManager graphics;

        /// <summary>
        /// These are one-shot flags: each is cleared the first time its timed step runs, so that
        /// step does not happen again.
        /// </summary>
        bool startMusic = true;
        bool showSplash = true;

        SpriteExploder exploder;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Guide and signed-in gamer calls elsewhere depend on this gamer services component
            // being registered.
            Components.Add(new GamerServicesComponent(this));
            // The manager is created here but added to Components only after the splash, so no
            // menu screen updates or draws before then.
            screenManager = new ScreenManager(this);
        }

        protected override void Initialize()
        {
            // The requested size and windowed mode take effect when ApplyChanges runs below.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = false;


            // Enable additive blending.
            BlendState additive = new BlendState();
            additive.ColorSourceBlend = additive.AlphaSourceBlend = Blend.One;
            additive.ColorDestinationBlend = additive.AlphaDestinationBlend = Blend.One;
            additive.ColorBlendFunction = BlendFunction.Add;
            graphics.GraphicsDevice.BlendState = additive;

            graphics.ApplyChanges();


            snout.Sounds s = snout.Sounds.Instance;
            s.setContent(this.Content);
            s.initialize();

            Window.Title = TITLE;
            base.Initialize();
        }
        
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
           backgroundTexture = Content.Load<Texture2D>(SPLASH_BACKGROUND);
           mainTexture = Content.Load<Texture2D>(MAIN_BACKGROUND);
            
        mainFrame = new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
            
            // The exploder grid is sized from the splash texture's dimensions and cut into
            // PIECE_SIZE by PIECE_SIZE pieces.
            exploder = new SpriteExploder( new Vector2(8,8), backgroundTexture.Width, backgroundTexture.Height, PIECE_SIZE, PIECE_SIZE);

        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
           
            // Seconds is the whole-second part of the total game time, compared here against 3.0.
            if (gameTime.TotalGameTime.Seconds >= SPLASH_SHOW)
            {
                
                exploder.Update(gameTime);
            }

            //start music once the splash has been shown
            if (startMusic)
                if (gameTime.TotalGameTime.Seconds >= SPLASH_SHOW)
                {
                    startMusic = false;
                    snout.Sounds.Instance.startMenuMusic();
                }

            // At 4 seconds the splash ends. The background screen is added before the main menu,
            // so the menu sits on top.
            if (showSplash)
                if (gameTime.TotalGameTime.Seconds >= 4.0f)
                {
                    snout.Sounds.Instance.startMenuMusic();

                    // The real screen manager, with all the guts!!
                    Components.Add(screenManager);
                    screenManager.AddScreen(new BackgroundScreen(), null);
                    screenManager.AddScreen(new MainMenuScreen(), null);
                    showSplash = false;

                }

            //check if the game runs in trial mode
            snout.Board.Instance.saves.setTrial(Guide.IsTrialMode);
            
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {

            if (showSplash)
            {
                spriteBatch.Begin();

                spriteBatch.Draw(mainTexture, mainFrame, null, Color.White, 0.0f, new Vector2(0, 0), SpriteEffects.None, 1);

                exploder.Draw(gameTime, spriteBatch, backgroundTexture);

                spriteBatch.End();

            }
        else
                GraphicsDevice.Clear(Color.Black);



            base.Draw(gameTime);
        }
    }
}
