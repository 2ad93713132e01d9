// Stand-in for Ninject (dependency injection): a small working container. Modules bind service types to a
// type or a constant (a type binding builds anew each time, or once with InSingletonScope); the kernel loads modules,
// answers Get<T>() (building bound or concrete types through their public constructor with the most
// parameters it can fill) and Inject(obj) fills [Inject] properties and fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Modules;
using Ninject.Syntax;

namespace Ninject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false)]
    public class InjectAttribute : Attribute
    {
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message) { }
    }

    public interface IKernel : IDisposable
    {
        void Load(params INinjectModule[] modules);
        T Get<T>();
        object Get(Type service);
        void Inject(object instance);
        IBindingToSyntax<T> Bind<T>();
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, List<Binding>> bindings = new Dictionary<Type, List<Binding>>();
        private readonly List<INinjectModule> modules = new List<INinjectModule>();

        public StandardKernel(params INinjectModule[] modules)
        {
            Load(modules);
        }

        public void Load(params INinjectModule[] modules)
        {
            if (modules == null)
                return;
            foreach (INinjectModule module in modules)
            {
                if (module == null || this.modules.Contains(module))
                    continue;
                this.modules.Add(module);
                module.OnLoad(this);
            }
        }

        public IBindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding(typeof(T));
            AddBinding(binding);
            return new BindingBuilder<T>(binding);
        }

        internal void AddBinding(Binding binding)
        {
            List<Binding> list;
            if (!bindings.TryGetValue(binding.Service, out list))
                bindings[binding.Service] = list = new List<Binding>();
            list.Add(binding);
        }

        public T Get<T>()
        {
            return (T)Get(typeof(T));
        }

        public object Get(Type service)
        {
            object result;
            if (!TryResolve(service, new HashSet<Type>(), out result))
                throw new ActivationException("Ninject: no binding for " + service.FullName + " and it cannot be built");
            return result;
        }

        public void Inject(object instance)
        {
            if (instance == null)
                return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (PropertyInfo p in instance.GetType().GetProperties(flags))
            {
                if (p.CanWrite && p.IsDefined(typeof(InjectAttribute), true))
                    p.SetValue(instance, Get(p.PropertyType), null);
            }
            foreach (FieldInfo f in instance.GetType().GetFields(flags))
            {
                if (f.IsDefined(typeof(InjectAttribute), true))
                    f.SetValue(instance, Get(f.FieldType));
            }
        }

        private bool TryResolve(Type service, HashSet<Type> building, out object result)
        {
            List<Binding> list;
            if (bindings.TryGetValue(service, out list) && list.Count > 0)
            {
                result = Activate(list[list.Count - 1], building);
                return true;
            }
            if (!service.IsAbstract && !service.IsInterface && !service.IsPrimitive && service != typeof(string))
            {
                result = Build(service, building);
                return result != null;
            }
            result = null;
            return false;
        }

        private object Activate(Binding binding, HashSet<Type> building)
        {
            if (binding.HasConstant)
                return binding.Constant;
            if (binding.Singleton && binding.HasInstance)
                return binding.Instance;
            object instance = Build(binding.Implementation ?? binding.Service, building);
            if (instance == null)
                throw new ActivationException("Ninject: cannot build " + (binding.Implementation ?? binding.Service).FullName);
            if (binding.Singleton)
            {
                binding.Instance = instance;
                binding.HasInstance = true;
            }
            return instance;
        }

        private object Build(Type type, HashSet<Type> building)
        {
            if (!building.Add(type))
                throw new ActivationException("Ninject: cyclical dependency on " + type.FullName);
            try
            {
                IEnumerable<ConstructorInfo> ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public);
                ConstructorInfo marked = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true));
                foreach (ConstructorInfo ctor in marked != null ? new[] { marked } : ctors.OrderByDescending(c => c.GetParameters().Length).ToArray())
                {
                    ParameterInfo[] ps = ctor.GetParameters();
                    var args = new object[ps.Length];
                    bool ok = true;
                    for (int i = 0; i < ps.Length && ok; i++)
                        ok = TryResolve(ps[i].ParameterType, building, out args[i]);
                    if (!ok)
                        continue;
                    object instance = ctor.Invoke(args);
                    Inject(instance);
                    return instance;
                }
                return null;
            }
            finally
            {
                building.Remove(type);
            }
        }

        public void Dispose()
        {
            foreach (INinjectModule module in modules)
                module.OnUnload(this);
            modules.Clear();
            bindings.Clear();
        }
    }

    internal sealed class Binding
    {
        public Binding(Type service) { Service = service; }
        public readonly Type Service;
        public Type Implementation;
        public object Constant;
        public bool HasConstant;
        public bool Singleton;
        public object Instance;
        public bool HasInstance;
    }

    internal sealed class BindingBuilder<T> : IBindingToSyntax<T>, IBindingWhenInNamedWithOrOnSyntax<T>
    {
        private readonly Binding binding;

        public BindingBuilder(Binding binding) { this.binding = binding; }

        public IBindingWhenInNamedWithOrOnSyntax<T> To<TImplementation>() where TImplementation : T
        {
            binding.Implementation = typeof(TImplementation);
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> ToConstant(T value)
        {
            binding.Constant = value;
            binding.HasConstant = true;
            binding.Singleton = true;
            return this;
        }

        public IBindingWhenInNamedWithOrOnSyntax<T> InSingletonScope()
        {
            binding.Singleton = true;
            return this;
        }
    }
}

namespace Ninject.Syntax
{
    public interface IBindingToSyntax<T>
    {
        IBindingWhenInNamedWithOrOnSyntax<T> To<TImplementation>() where TImplementation : T;
        IBindingWhenInNamedWithOrOnSyntax<T> ToConstant(T value);
    }

    public interface IBindingWhenInNamedWithOrOnSyntax<T>
    {
        IBindingWhenInNamedWithOrOnSyntax<T> InSingletonScope();
    }
}

namespace Ninject.Modules
{
    public interface INinjectModule
    {
        string Name { get; }
        void OnLoad(IKernel kernel);
        void OnUnload(IKernel kernel);
    }

    /// <summary>A set of bindings: Load() declares them with Bind&lt;T&gt;() when the kernel loads the module.</summary>
    public abstract class NinjectModule : INinjectModule
    {
        public IKernel Kernel { get; private set; }

        public virtual string Name { get { return GetType().FullName; } }

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Load();
        }

        public void OnUnload(IKernel kernel)
        {
            Kernel = null;
        }

        public abstract void Load();

        protected IBindingToSyntax<T> Bind<T>()
        {
            if (Kernel == null)
                throw new InvalidOperationException("Ninject: Bind is only valid while the module is being loaded by a kernel");
            return Kernel.Bind<T>();
        }
    }
}
