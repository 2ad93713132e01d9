/*
 * The callback signature used when a pick symbol is selected, passing its name, tag and display
 * position.
 */
namespace GameEngine2.Strategies
{
    public delegate void GE2PickSymbolSelected(string name, string tag, int displayPosition);
}
