// Stand-in for Prism's container abstraction: registrations made by the application and the platform, and resolution with constructor injection.
using System;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        void RegisterInstance(Type type, object instance);

        void RegisterSingleton(Type from, Type to);

        void Register(Type from, Type to);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);

        /// <summary>
        /// Resolves the type, giving its constructor the listed instances for parameters of those types.
        /// </summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
    }

    public interface IContainerExtension : IContainerRegistry, IContainerProvider
    {
    }

    /// <summary>
    /// Lets the platform project add its own registrations before the application's.
    /// </summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}
