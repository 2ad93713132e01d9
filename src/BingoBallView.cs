/*
 * Shows one drawn bingo ball. SetupBall picks the ball's material by number range and sets the
 * pace of the tube animation, SetTubeAnimationFinished marks the end of that animation, and
 * ExplodeBall replaces the ball with a miss effect.
 */
using UnityEngine;
using System.Collections;

public class BingoBallView : MonoBehaviour
{
    protected Color BBallColor = new Color(0f, 0.6509804f, 0.31764707f);
    protected Color IBallColor = new Color(1f, 0f, 0f);
    protected Color NBallColor = new Color(1f, 0.9490196f, 0f);
    protected Color GBallColor = new Color(0f, 0.68235296f, 0.9372549f);
    protected Color OBallColor = new Color(0.96862745f, 0.5803922f, 0.11372549f);

    public tk2dTextMesh BallText;
    public GameObject BallAnim;
    public Animator TubeAnimator;
    public MeshRenderer meshRend;

    private bool TubeAnimationFinished = false;

    public int BallNumber = -1;

    BingoAssetConfig bingoConfig;

    public void SetupBall(int number, BingoAssetConfig config, float animationTime)
    {
        bingoConfig = config;
        BallNumber = number;
        // The materials property returns a copy of the array, so the copy is edited and assigned
        // back at the end.
        Material[] newMats = meshRend.materials;

        // Ranges of 15: 1 to 15 B, 16 to 30 I, 31 to 45 N, 46 to 60 G, and above 60 O. For
        // example, 37 gets the N material, while 0 or below keeps the current material.
        if (number > 60)
        {
            newMats[0] = bingoConfig.BingoBall_O;
        }
        else if (number > 45)
        {
            newMats[0] = bingoConfig.BingoBall_G;
        }
        else if (number > 30)
        {
            newMats[0] = bingoConfig.BingoBall_N;
        }
        else if (number > 15)
        {
            newMats[0] = bingoConfig.BingoBall_I;
        }
        else if (number > 0)
        {
            newMats[0] = bingoConfig.BingoBall_B;
        }

        if (TubeAnimator != null)
        {
            // Speed is the inverse of the time, so an animationTime of 2 plays at half speed.
            TubeAnimator.speed = 1.0f / animationTime;
        }

        meshRend.materials = newMats;
    }

    public void SetTubeAnimationFinished()
    {
        TubeAnimationFinished = true;
        TubeAnimator.enabled = false;
        BallAnim.transform.localPosition = Vector3.zero;
    }

    public bool IsTubeBallAnimationFinished()
    {
        return TubeAnimationFinished;
    }

    public Coroutine ExplodeBall()
    {
        return StartCoroutine(coExplodeBall());
    }

    IEnumerator coExplodeBall()
    {
        GameObject effect = MonoBehaviour.Instantiate(bingoConfig.BingoMissEffect);
        effect.transform.SetParent(this.transform);
        effect.transform.localPosition = Vector3.zero;
        // The mesh is hidden one frame after the effect is spawned.
        yield return null;
        meshRend.enabled = false;
    }
}
