#region Using Statements
using System;

using Microsoft.Xna.Framework;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Custom EventArgs which includes the player who fired the event.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            // Set once and read-only afterwards, so handlers see the player who made the
            // selection.
            this.playerIndex = playerIndex;
        }


        /// <summary>
        /// Gets the index of the player who is responsible for this event.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        // Private state.
        PlayerIndex playerIndex;
    }

}
