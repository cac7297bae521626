/*
 * Holds shared integer constants: pixel positions for the menu title and the menu, and codes for
 * three board sizes and four difficulties, each numbered from zero.
 */
namespace snout
{
    class Consts
    {

        public const int MENU_TITLE_TOP = 320;
        public const int MENU_TITLE_LEFT = 120;

        public const int MENU_TOP = 400;
        public const int MENU_LEFT = 230;

        public const int BOARD_SIZE_SMALL = 0;
        public const int BOARD_SIZE_MEDIUM = 1;
        public const int BOARD_SIZE_LARGE = 2;

        public const int DIFFICULTY_EASY = 0;
        public const int DIFFICULTY_MEDIUM = 1;
        public const int DIFFICULTY_HARD = 2;
        public const int DIFFICULTY_COMPETITION = 3;


        public Consts()
        {
        }

    }
}
