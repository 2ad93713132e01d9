/*
 * Bar placements, with eNone at zero followed by top, left, right and bottom.
 */
namespace GameEngine2.Strategies
{
    public enum eBarTypes
    {
        eNone=0,
        eTopBar,
        eLeftBar,
        eRightBar,
        eBottomBar
    }
}
