// Stand-in for 2D Toolkit (tk2d): tk2dAnimatedSprite (legacy animated sprite) and tk2dSpriteAnimator. No
// clips are loaded here: they keep whether they are playing and from which frame.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
    public bool Playing { get; private set; }

    public void Play()
    {
        Playing = true;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public bool Playing { get; private set; }
    public int CurrentFrame { get; private set; }

    public void PlayFromFrame(int frame)
    {
        CurrentFrame = frame;
        Playing = true;
    }
}
