/// <summary>
/// Card slider view that can jump to a named game's page.
/// </summary>
public abstract class GamesViewBase : CardSliderView
{
    public abstract void GoToPageByGameName( string gameName );

    public string TargetGameName { get; set; }
}
