/*
 * Popup that shows one message and waits for an answer. Select raises Accepted for any subscribers
 * and then exits; cancel only exits. Draw dims the screens beneath before drawing the text.
 */
#region Using Statements
using System;

using Microsoft.Xna.Framework;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// A popup that asks a question: select raises Accepted, and select or cancel closes the box.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;

        #endregion

        #region Initialization

        public MessageBoxScreen(string message)
        {
            this.message = message;

            // Being a popup keeps the screen below drawn, so it shows through the dimming.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Accepted is raised before ExitScreen, so its handlers run while the box is still
                // in the stack.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// At full alpha the dimming is 255 * 2 / 3 = 170 out of 255.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darkens whatever is beneath the box.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            DrawCentered(message);
        }

        #endregion
    }
}
