/*
 * Mutable value type holding one sprite piece's position, velocity, source rectangle, rotation,
 * age, alpha and scale.
 */
using Microsoft.Xna.Framework;


namespace snout
{
    public struct SpritePiece
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public Rectangle SourceRectangle;
        public float RotationRate;
        public float Angle;
        public float Age;
        public float MaxAge;
        public float Alpha;
        public float Scale;
    }
}
