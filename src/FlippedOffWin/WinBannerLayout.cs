/*
 * Declares an empty internal class with no fields or methods.
 */
namespace FlippedOffWin
{
    class WinBannerLayout
    {
    }
}
