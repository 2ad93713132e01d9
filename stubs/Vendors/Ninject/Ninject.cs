// Stand-in for Ninject (dependency injection): what the game's module calls. A kernel loads modules, whose
// Load() binds service types to a constant (ToConstant, InSingletonScope); the kernel keeps the bindings.
using System;
using System.Collections.Generic;
using Ninject.Modules;
using Ninject.Syntax;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        IBindingToSyntax<T> Bind<T>();
    }

    /// <summary>
    /// This kernel only stores bindings: it offers no Get or other resolution, unlike Ninject's
    /// StandardKernel, which builds or returns instances for bound services.
    /// </summary>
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
                // A module that is already loaded is silently skipped here, whereas Ninject throws
                // when a module with the same name is already loaded.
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
        public object Constant;
        public bool HasConstant;
        public bool Singleton;
    }

    internal sealed class BindingBuilder<T> : IBindingToSyntax<T>, IBindingWhenInNamedWithOrOnSyntax<T>
    {
        private readonly Binding binding;

        public BindingBuilder(Binding binding) { this.binding = binding; }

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
        void OnLoad(IKernel kernel);
        void OnUnload(IKernel kernel);
    }

    /// <summary>A set of bindings: Load() declares them with Bind&lt;T&gt;() when the kernel loads the module.</summary>
    public abstract class NinjectModule : INinjectModule
    {
        public IKernel Kernel { get; private set; }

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
