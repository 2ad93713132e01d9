/*
 * Tracks a current page between 1 and numPages and shows it as one active dot over a row of
 * clickable inactive dots, where each dot covers a group of pages. Build must run first as a
 * coroutine. It records the active dot's starting x, groups pages so there are at most maxPages
 * dots, loads and lays out the inactive dots centred on that x, and then places the active dot.
 * The page-changing methods clamp currentPage and move the active dot only when the page actually
 * changes.
 */
using System.Collections;
using UnityEngine;

public class CardSliderPageIndicator : MonoBehaviour
{
    private int maxPages = 100;
    private int pagesPerIndicator = 1;
    private int numPages;
    private int currentPage;
    private bool activeDotOriginalXOffsetSet;
    private float activeDotOriginalXOffset;
    private int numberOfIndicators;

    [SerializeField]
    private UnityEngine.GameObject inactiveDotsObject;

    private BaseButton[] pageButtons;

    public tk2dTextMesh activeDot;


    private void SetActiveDot()
    {
        // Maps the 1-based page to a 1-based dot. For example, with 2 pages per dot, page 3 gives
        // ceil(1.5) = 2, the second dot.
        int activeDotIndex = Mathf.CeilToInt((float)this.currentPage / this.pagesPerIndicator);

        // Distance from the row's centre to the first dot, equal to (n-1)/2 spacings. For example,
        // with 4 dots and spacing 10: integer 3/2 = 1 gives 10, plus 5 for an even count, so 15.
        // With 5 dots it is 2 × 10 = 20.
        float firstDotXOffset = (this.numberOfIndicators - 1) / 2 * ConfigManager.Config.PAGE_DOT_INDICATOR_SPACING + (this.numberOfIndicators % 2 == 0 ? ConfigManager.Config.PAGE_DOT_INDICATOR_SPACING / 2f : 0f);
        // Continuing the example with an original x of 0, dot 2 of 4 sits at 0 - 15 + 10 = -5.
        // This matches the second inactive dot placed by Build.
        float xOffset = this.activeDotOriginalXOffset - firstDotXOffset + (activeDotIndex - 1) * ConfigManager.Config.PAGE_DOT_INDICATOR_SPACING;
        this.activeDot.transform.localPosition = new Vector3(xOffset, this.activeDot.transform.localPosition.y, this.activeDot.transform.localPosition.z);

        // An empty string hides the active dot while keeping its position updated.
        string activeDotText = string.Empty;

        // No dot indicator if there are <= 1 indicators
        if (this.numberOfIndicators > 1)
            activeDotText = ConfigManager.Config.PAGE_DOT_INDICATOR_CHARACTER;
        tk2dTextMeshUtils.SetText(this.activeDot, activeDotText);
    }
    public void Awake()
    {
        // The flag captures the unmoved x only once, so later builds centre on the original spot
        // rather than on wherever SetActiveDot last moved the dot.
        if (!this.activeDotOriginalXOffsetSet)
        {
            this.activeDotOriginalXOffset = this.activeDot.transform.localPosition.x;
            this.activeDotOriginalXOffsetSet = true;
        }
    }

    public int CurrentPage()
    {
        return this.currentPage;
    }

    public bool AtMinPage()
    {
        return this.currentPage == 1;
    }

    public bool AtMaxPage()
    {
        return this.currentPage == this.numPages;
    }

    public IEnumerator Build(int numPages, int startPage, PageIndicatorButton.PageIndicatorButtonPressed buttonPressed, int maxPages = 24, string inactiveDotAssetPath = "prefabs/widgets/CardSliderInactiveDot")
    {
        if (!this.activeDotOriginalXOffsetSet)
        {
            this.activeDotOriginalXOffset = this.activeDot.transform.localPosition.x;
            this.activeDotOriginalXOffsetSet = true;
        }

        this.maxPages = maxPages;

        this.numPages = numPages;
        this.currentPage = startPage;
        this.pagesPerIndicator = Mathf.CeilToInt((float)this.numPages / this.maxPages);

        this.numberOfIndicators = Mathf.CeilToInt((float)this.numPages / this.pagesPerIndicator);

        // No dot indicator if there are <= 1 indicators
        if (this.numberOfIndicators > 1)
        {
            Coroutine<GameObject> coGetInactiveDot = AssetBundleManager.GetAssetFromBundle<GameObject>(
                "main",
                inactiveDotAssetPath,
                true,
                false,
                false,
                true
            );
            // Waits for the prefab load to finish, which is why Build returns IEnumerator and must
            // be run as a coroutine.
            yield return coGetInactiveDot.coroutine;

            float firstDotXOffset = (this.numberOfIndicators - 1) / 2 * ConfigManager.Config.PAGE_DOT_INDICATOR_SPACING + (this.numberOfIndicators % 2 == 0 ? ConfigManager.Config.PAGE_DOT_INDICATOR_SPACING / 2f : 0f);
            float xOffset = this.activeDotOriginalXOffset - firstDotXOffset;

            // If the prefab did not load, no inactive dots are created, but the active dot is
            // still positioned below.
            if (coGetInactiveDot.Value != null)
            {
                for (int i = 0; i < this.numberOfIndicators; i++)
                {
                    GameObject inactiveDot = GameObject.Instantiate(coGetInactiveDot.Value);
                    inactiveDot.transform.SetParent(this.inactiveDotsObject.transform, false);
                    inactiveDot.transform.localPosition = new Vector3(xOffset, 0f, 0f);
                    PageIndicatorButton pageIndicatorButton = inactiveDot.GetComponent<PageIndicatorButton>();
                    // This is the 1-based first page covered by this dot, one per indicator.
                    pageIndicatorButton.page = i * this.pagesPerIndicator + 1;
                    pageIndicatorButton.buttonPressed += buttonPressed;
                    xOffset += ConfigManager.Config.PAGE_DOT_INDICATOR_SPACING;
                }
            }
        }

        SetActiveDot();
    }

    public void ChangePage(int pageDelta)
    {
        if (pageDelta == 0)
            return;
        // Clamping keeps the page in range. For example, page 5 of 6 with a delta of +3 becomes 6.
        int newPage = Mathf.Clamp(this.currentPage + pageDelta, 1, this.numPages);
        if (this.currentPage != newPage)
        {
            this.currentPage = newPage;
            this.SetActiveDot();
        }
    }

    public void GoToPage(int pageNumber)
    {
        int newPage = Mathf.Clamp(pageNumber, 1, this.numPages);
        if (this.currentPage != newPage)
        {
            this.currentPage = newPage;
            this.SetActiveDot();
        }
    }

    public void SetToMinPage()
    {
        // Steps one page at a time, so SetActiveDot runs after every intermediate move.
        while (!AtMinPage())
            ChangePage(-1);
    }

    public void SetToMaxPage()
    {
        while (!AtMaxPage())
            ChangePage(1);
    }
}
