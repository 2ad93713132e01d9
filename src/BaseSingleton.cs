/*
 * Gives each subclass of BaseSingleton one lazily built instance: the static constructor creates
 * an Allocator for the derived type and reads its Instance at once. That read finds a
 * parameterless constructor of any accessibility by reflection, invokes it under a lock and caches
 * the result. The Initialize hook runs only from that static constructor. Disposing clears the
 * cached reference, so a later Instance read builds a new object without calling Initialize.
 */
using System;
using System.Reflection;

internal class Allocator<T> : IDisposable where T : class
{
    private object _padLock = new object();
    private T _instance;

    internal Allocator()
    {
    }

    public T Instance {
        get {
            lock (_padLock) {
                // The null check sits inside the lock, so two threads racing on the first read
                // cannot both construct an instance.
                if (null == _instance) {
                    // Instantiate the underlying type
                    ConstructorInfo constructorInfo = typeof(T).GetConstructor(
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, 
                        null, 
                        new Type[0],
                        new ParameterModifier[0]
                    );
                    
                    // GetConstructor returns null when T has no parameterless instance
                    // constructor, public or not.
                    if (null == constructorInfo) {
                        throw new InvalidOperationException(
                            "The object that you want to singleton doesn't have a private/protected constructor so the property cannot be enforced.");
                    }

                    try {
                        _instance = constructorInfo.Invoke(new object[0]) as T;
                    } catch (Exception exception) {
                        throw new InvalidOperationException(
                            "The singleton couldn't be constructed, check if the underlying type has a default constructor.",
                            exception);
                    }
                }
            }
            return _instance;
        }
    }
    
    public void Dispose()
    {
        _instance = null; // avoid static referenced objects holding references
        GC.SuppressFinalize(this);
    }

}

public abstract class BaseSingleton<TSingleton> : IDisposable
    where TSingleton : BaseSingleton<TSingleton>
{
    private static readonly Allocator<TSingleton> _allocator;
        
    /// <summary>
    /// Runs before the first use of any static member of this closed generic type, so Instance is
    /// built and initialized before its first read returns.
    /// </summary>
    static BaseSingleton() {            
        _allocator = new Allocator<TSingleton>();
        _allocator.Instance.Initialize();
    }
    
    protected BaseSingleton () {
    
    }
    
    public static TSingleton Instance {
        get {
            return _allocator.Instance;
        }
    }

    ~BaseSingleton() {
        Dispose(false);
    }

    protected virtual void Initialize () {
    
    }

    public void Dispose() {             
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    
    protected virtual void Dispose (bool disposing) {
        // The finalizer passes false, so only an explicit Dispose clears the allocator.
        if (disposing) {
            _allocator.Dispose();
        }
    }
}
