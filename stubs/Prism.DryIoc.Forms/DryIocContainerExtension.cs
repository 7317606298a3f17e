// Stand-in for Prism.DryIoc's container: type and instance registrations, resolved by constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prism.Ioc;

namespace Prism.DryIoc
{
    /// <summary>
    /// Registrations live in a plain dictionary with no DryIoc container behind it; a later
    /// registration of the same type replaces the earlier one.
    /// </summary>
    public class DryIocContainerExtension : IContainerExtension
    {
        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();

        public void RegisterInstance(Type type, object instance)
        {
            _registrations[type] = new Registration { Instance = instance, HasInstance = true };
        }

        public void RegisterSingleton(Type from, Type to)
        {
            _registrations[from] = new Registration { To = to, Singleton = true };
        }

        public void Register(Type from, Type to)
        {
            _registrations[from] = new Registration { To = to };
        }

        public object Resolve(Type type)
        {
            return Resolve(type, new (Type Type, object Instance)[0]);
        }

        /// <summary>
        /// A registered instance or singleton is returned as it is; otherwise the registered type,
        /// or the requested type itself when it is unregistered, is built with the public
        /// constructor that has the most parameters the container can fill.
        /// </summary>
        public object Resolve(Type type, params (Type Type, object Instance)[] parameters)
        {
            if (!_registrations.TryGetValue(type, out var registration))
                return Create(type, parameters);
            if (registration.HasInstance)
                return registration.Instance;
            if (!registration.Singleton)
                return Create(registration.To, parameters);
            registration.Instance = Create(registration.To, parameters);
            registration.HasInstance = true;
            return registration.Instance;
        }

        private object Create(Type type, (Type Type, object Instance)[] parameters)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new InvalidOperationException($"{type.FullName} is not registered.");
            foreach (var constructor in type.GetConstructors().OrderByDescending(x => x.GetParameters().Length))
            {
                var parameterTypes = constructor.GetParameters().Select(x => x.ParameterType).ToList();
                if (parameterTypes.All(x => parameters.Any(p => p.Type == x) || _registrations.ContainsKey(x)))
                {
                    var arguments = parameterTypes
                        .Select(x => parameters.Any(p => p.Type == x) ? parameters.First(p => p.Type == x).Instance : Resolve(x))
                        .ToArray();
                    try
                    {
                        return constructor.Invoke(arguments);
                    }
                    catch (TargetInvocationException ex)
                    {
                        throw new InvalidOperationException($"Creating {type.FullName} failed: {ex.InnerException.Message}", ex.InnerException);
                    }
                }
            }
            throw new InvalidOperationException($"No constructor of {type.FullName} can be given its parameters.");
        }

        private class Registration
        {
            public Type To { get; set; }

            public bool Singleton { get; set; }

            public bool HasInstance { get; set; }

            public object Instance { get; set; }
        }
    }
}
