/*
 * Holds one player's state: human or CPU control, which controller drives it, score, position, and
 * lives remaining, starting at three.
 */
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;


namespace FlippedOffWin
{
    class Player 
    {
        /// <summary>
        /// The two values playerType is compared against.
        /// </summary>
        public const int PLAYERTYPE_HUMAN = 0;
        public const int PLAYERTYPE_CPU = 1;
        public const int NUM_LIVES = 3;

        public int playerType;
        public PlayerIndex controller;
        public int score;
        public int xPos;
        public int yPos;
        public int lives = NUM_LIVES;
        public Player()
        {
        }
    }
}
