using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace snout
{
    /// <summary>
    /// A texture from a TextureProvider drifting across the screen: each Update moves it by
    /// Direction times Speed, and Draw shows it at AlphaValue (0 to 255) about RotateCenter.
    /// </summary>
    class Sprite
    {
        public int textureNum;
        public TextureProvider textureProvider;
        public int AlphaValue = 255;
        public Vector2 RotateCenter;
        public Vector2 Position;
        public Vector2 Direction;
        public Vector2 Speed;
        public SpriteEffects Effect = SpriteEffects.None;
        public Vector2 Scale = Vector2.One;

        public void Update()
        {
            Position += Direction * Speed;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(textureProvider.Textures[textureNum], Position, null,
                Color.White * (MathHelper.Clamp(AlphaValue, 0, 255) / 255f), 0,
                RotateCenter, Scale, Effect, 0);
        }
    }
}
