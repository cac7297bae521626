using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace snout
{
   /// <summary>
   /// Splits a sprite into a grid of pieces that fly away from its centre, fading and growing until
   /// MAXAGE.
   /// </summary>
   public class SpriteExploder 
    {
        # region Exploder Constants
        public const float MAXAGE = 1f;
        public const float VELOCITY = 100f;
        public const float ALPHA_MOVE = 255f;
        public const float SCALE = 1f;
        #endregion


        private List<SpritePiece> pieces;
        private Vector2 position , origin;
        public List<SpritePiece> Pieces { get { return pieces; } }

        // init rh spriteExploder with position w,h and pieceW, pieceH.
        // where the postion =  lh corner of sprite
        // w,h are the size of the sprite
        // pW and pH are the size of each of the sprite pieces that makes up the divided sprite.
        public SpriteExploder(Vector2 position, int spriteWidth, int spriteHeight, int pieceWidth, int pieceHeight)
        {
            Random rand = new Random();

           
            this.position = position;
            // Pieces rotate and scale about their own centre.
            origin = new Vector2(pieceWidth * 0.5f, pieceHeight * 0.5f);

            pieces = new List<SpritePiece>();

            // loop through the texture and slide the divider, to divide up the texture into chucks
            for (int x = 0; x < spriteWidth; x += pieceWidth)
            {
                for (int y = 0; y < spriteHeight; y += pieceHeight)
                {
                    SpritePiece piece = new SpritePiece();
         
                    // create the pieces.
                    piece.Position = position + new Vector2(x, y);
                    // Points away from the sprite centre, scaled by a random 0..7/8; at x = 0 with
                    // width 64, that is -32 times the factor.
                    float velX = (x - spriteWidth * 0.5f) * (Math.Abs(rand.Next(8)) / 8f);
                    float velY = (y - spriteHeight * 0.5f) * (Math.Abs(rand.Next(8)) / 8f);
                    piece.Velocity = new Vector2(velX, velY);
                    // A zero vector cannot be normalised (it would give NaN), so it is nudged
                    // along X.
                    if (piece.Velocity == Vector2.Zero)
                        piece.Velocity.X += 0.1f;

                    // Final speed is 100 plus the raw length; for example, a length of 20 gives
                    // 120 pixels per second.
                    float moreV = piece.Velocity.Length() * SCALE;
                    piece.Velocity.Normalize();
                    piece.Velocity *= VELOCITY + moreV;

                    piece.SourceRectangle = new Rectangle(x, y, pieceWidth, pieceHeight);
                    piece.Age = 0;
                    piece.MaxAge = MAXAGE;

                    piece.Angle = 0;
                    // Spin of 0 to 45 degrees per second.
                    piece.RotationRate = 45.0f * (float)rand.NextDouble();

                    piece.Alpha = ALPHA_MOVE;
                    piece.Scale = SCALE;
                   
                   
                    pieces.Add(piece);

                  
                } // y
            } // x

 
        } // end Method

        public void Update(GameTime gameTime)
        {
            float delta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (int i = 0; i < pieces.Count; i++)
            {
                SpritePiece piece = pieces[i];
                
                // else move the sprite piece in accordance to time and velocities
                if (piece.Age != -1)
                {
                    piece.Age += delta;

                    // if the sprite has been moved away, then mark it for removal
                    if (piece.Age >= piece.MaxAge)
                    {
                        piece.Age = -1;
                    }
                    else // move the sprite with acceleration
                    {
                        piece.Angle = (piece.Angle + piece.RotationRate * delta) % 360.0f;
                        piece.Position += piece.Velocity * delta;
                        // Both are linear in Age: at Age 1 (MAXAGE) alpha reaches 0 and scale
                        // reaches double.
                        piece.Alpha = ALPHA_MOVE - (piece.Age * ALPHA_MOVE);
                        piece.Scale = SCALE + piece.Age * SCALE;
                    }
                    pieces[i] = piece;
                }
            }
            
        }


        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Texture2D spriteTexture)
        {
           // now draw the pieces
             foreach (SpritePiece piece in pieces)
            {
                if (piece.Age >= 0)
                {
                    spriteBatch.Draw(spriteTexture, piece.Position, piece.SourceRectangle,
                        new Color(255, 255, 255,
                        (int)MathHelper.Clamp(piece.Alpha, 0, ALPHA_MOVE)), 
                        MathHelper.ToRadians(piece.Angle), origin,
                        new Vector2(piece.Scale, piece.Scale), SpriteEffects.None, 0f);
                }

            }
        }

   }
}
