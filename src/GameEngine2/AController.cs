/*
 * Base type whose subclasses must supply their own Destroy cleanup.
 */
namespace GameEngine2
{
    public abstract class AController
    {
        public abstract void Destroy();
    }
}
