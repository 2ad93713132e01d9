/// <summary>
/// Serializable sprite settings with no visibility part; with no constructor, its parts are null
/// after new.
/// </summary>
[System.Serializable]
public class RequiredColorlessSprite : CustomUIBase
{
    public CustomUISprite Image;
    public CustomUIPosition Position;
    public CustomUIRotation Rotation;
    public CustomUIScale Scale;
}
