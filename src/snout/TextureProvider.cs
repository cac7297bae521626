using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace snout
{
    /// <summary>
    /// A numbered set of textures; the board uses the slots T_CURSOR to T_CHEAT, other screens
    /// number their own.
    /// </summary>
    class TextureProvider
    {
        public const int T_CURSOR = Board.T_CURSOR;
        public const int T_WALL = Board.T_WALL;
        public const int T_MONKEY = Board.T_MONKEY;
        public const int T_ZEBRA = Board.T_ZEBRA;
        public const int T_HIPPO = Board.T_HIPPO;
        public const int T_PIG = Board.T_PIG;
        public const int T_CHEAT = Board.T_CHEAT;

        public Texture2D[] Textures;

        public TextureProvider(int count)
        {
            Textures = new Texture2D[count];
        }

        public void LoadTexture(ContentManager content, int index, string asset)
        {
            Textures[index] = content.Load<Texture2D>(asset);
        }
    }
}
