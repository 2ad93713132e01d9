/*
 * Starts every cache controller's data fetch in its own coroutine, keeps the controllers in a
 * list, and calls onComplete once after the last fetch coroutine ends. A counter captured by each
 * controller's callback tracks outstanding fetches. GetController needs Init to have run, because
 * the list it searches is created there. It returns the first controller that is a T, or null.
 */
using DorveRo.CacheDataManager;
using System.Collections;
using System.Collections.Generic;

public class CachedDataManager : Singleton<CachedDataManager, CachedDataManager>
{
    List<ICachedDataController> dataControllers;

    public void Init(IEnumerable<ICachedDataController> controllers, System.Action onComplete)
    {
        this.dataControllers = new List<ICachedDataController>();

        // With no controllers, no callback runs, so onComplete is not called.
        int numControllersInitializing = 0;
        foreach (ICachedDataController controller in controllers)
        {
            numControllersInitializing++;
            this.StartCoroutine(this.InitController(controller, () =>
                {
                    if (--numControllersInitializing == 0)
                    {
                        onComplete();
                    }
                }));

            this.dataControllers.Add(controller);
        }
    }

    private IEnumerator InitController(ICachedDataController controller, System.Action onComplete)
    {
        yield return StartCoroutine(controller.FetchData(() =>
            {
                System.Diagnostics.Trace.TraceError("Error occurred initializing {0}", controller.GetType().Name);
            }));

        onComplete();
    }

    public T GetController<T>() where T : class, ICachedDataController
    {
        foreach (ICachedDataController controller in this.dataControllers)
        {
            if (controller as T != null) return controller as T;
        }

        return null;
    }
}
