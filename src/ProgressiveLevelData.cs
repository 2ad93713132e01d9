/*
 * Asset of per-tier styling: a tier name, four colors, one sprite per letter field, a games-menu
 * texture with its offset, three object references and two sub-symbol textures.
 */
using UnityEngine;

public class ProgressiveLevelData : ScriptableObject {
    public string TierName;

    public Color CardColor;

    public Color BannerColor;

    public Color LetterColor;

    public Color GemColor;

    public Sprite JTex;

    public Sprite ATex;

    public Sprite CTex;

    public Sprite KTex;

    public Sprite PTex;

    public Sprite OTex;

    public Sprite TTex;

    public Texture2D JTexGamesMenu;

    public Vector3 JTexGamesMenuOffset;

    public GameObject EndCap;

    public GameObject LevelPlate;

    public GameObject Gem;

    public Texture2D SubSymbolTop;

    public Texture2D SubSymbolBottom;
}
