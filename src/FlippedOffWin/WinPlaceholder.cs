/*
 * Declares an empty class whose only member is a parameterless constructor, so it holds no state.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace FlippedOffWin
{
    class WinPlaceholder
    {
        public WinPlaceholder()
        {
        }
    }
}
