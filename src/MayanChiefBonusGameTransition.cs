/*
 * Fades a shroud sprite around the Mayan Chief bonus load. PrepareToLoad tweens its alpha to 1
 * over one second, and coEndTransition tweens it back to 0 before the base end step.
 * coHideTransition destroys the parent object one frame later. Awake must find the Shroud child
 * first.
 */
using DorveRo.Analytics;
using System.Collections;

public class MayanChiefBonusGameTransition : BonusGameTransition
{
	public UnityEngine.GameObject Shroud;
	
	protected override void Awake()
	{			
		Shroud = transform.Find ("Shroud").gameObject;
	}

    protected override IEnumerator PrepareToLoad()
	{			
		yield return StartCoroutine(coShowTransition());
	}

    protected override void UpdateShareStatus()
	{
        
	}

    public override IEnumerator coShowTransition()
    {
        yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(Shroud.GetComponent<tk2dSprite>(), 1f, 1f));
    }

    public override IEnumerator coHideTransition()
    {
        yield return null; 		
		Destroy(transform.parent.gameObject);
    }

    public override IEnumerator coEndTransition()
    {
        yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(Shroud.GetComponent<tk2dSprite>(), 0f, 1f));
        yield return StartCoroutine(Base_BonusGameTransition_coEndTransition());
    }		
}
