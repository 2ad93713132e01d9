/*
 * Holds named text colour presets and applies one to a tk2d text mesh. The top colour is always
 * applied, the bottom colour as a gradient when useGradient is set, and the border colour through
 * the material's _borderColor1 property when useBorder is set.
 */
using UnityEngine;

public struct TextColorData
{
    public bool useGradient;
    public bool useBorder;

    public Color TopColor;
    public Color BottomColor;
    public Color BorderColor;

    /// <summary>
    /// Omitted colours default to transparent black and both flags to false, so a preset given only
    /// a top colour is a plain single-colour style.
    /// </summary>
    public TextColorData(Color top = new Color(), Color btm = new Color(), Color border = new Color(), bool useGradient = false, bool useBorder = false)
    {
        TopColor = top;
        BottomColor = btm;
        BorderColor = border;
        this.useBorder = useBorder;
        this.useGradient = useGradient;
    }
}

public class TextColorConfig
{
    /// <summary>
    /// Channels are written as 0 to 255 values divided by 255, since Color takes values from 0 to
    /// 1.
    /// </summary>
    public static TextColorData TitleText = new TextColorData(new Color(255f / 255f, 139f / 255f, 61f / 255f), new Color(209f / 255f, 91f / 255f, 13f / 255f), new Color(), true, false);
    public static TextColorData AwardsText = new TextColorData(new Color(255f / 255f, 245f / 255f, 90f / 255f), new Color(), new Color(84f / 255f, 83f / 255f, 83 / 255f), false, true);
    public static TextColorData PercentText = new TextColorData(new Color(255 / 255f, 255 / 255f, 255 / 255f), new Color(), new Color(84f / 255f, 83f / 255f, 83 / 255f), false, true);
    public static TextColorData BodyText = new TextColorData(new Color(84f / 255f, 83f / 255f, 83 / 255f));
    public static TextColorData ChipsText = new TextColorData(new Color(164f / 255f, 122f / 255f, 243f / 255f));
    public static TextColorData LoyaltyText = new TextColorData(new Color(254 / 255f, 174 / 255f, 26 / 255f));

    public static void SetTextMeshColor(tk2dTextMesh mesh, TextColorData colorData)
    {
        mesh.color = colorData.TopColor;
        if (colorData.useGradient == true)
        {
            mesh.useGradient = true;
            mesh.color2 = colorData.BottomColor;
        }

        if (colorData.useBorder == true)
        {
            // Renderer.material gives this renderer its own material instance, so the border
            // colour doesn't spread to other text sharing the material.
            Material m = mesh.gameObject.GetComponent<Renderer>().material;
            // Materials without the property are left unchanged.
            if (m.HasProperty("_borderColor1"))
            {
                m.SetColor("_borderColor1", colorData.BorderColor);
            }
        }
    }
}
