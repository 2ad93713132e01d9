/*
 * Asset that holds a logo texture with its scale and offset, two colors and a jackpot level
 * string, plus a jackpot level object that is set and read only through its accessors.
 */
using System;
using UnityEngine;

public class ProgressiveGameData : ScriptableObject {
    public Texture2D LogoTexture;
    public Vector3 LogoScale = Vector3.one;
    public Vector3 LogoOffSet = Vector3.zero;
    public Color colorTop;
    public Color colorBottom;
    public String JackpotLevelString;
    protected ProgressiveLevelData jackpotLevel;
    
    public ProgressiveLevelData getJackpotLevel() {
            return this.jackpotLevel;
    }
    
    public void setJackpotLevel(ProgressiveLevelData level) {
            this.jackpotLevel = level;
    }
}
