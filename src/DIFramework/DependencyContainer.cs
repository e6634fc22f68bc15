/*
 * Holds one instance per type, keyed by the type it is registered under. Registering again under
 * the same type replaces the instance; asking for a type that has none gives its default.
 */
using System;
using System.Collections.Generic;

namespace DIFramework
{
    public class DependencyContainer
    {
        private readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public void RegisterInstance<T>(T instance)
        {
            instances[typeof(T)] = instance;
        }

        public void UnregisterInstance<T>()
        {
            instances.Remove(typeof(T));
        }

        public bool HasRegisteredInstance<T>()
        {
            return instances.ContainsKey(typeof(T));
        }

        public T GetRegisteredInstance<T>()
        {
            object instance;
            if (instances.TryGetValue(typeof(T), out instance))
            {
                return (T)instance;
            }
            return default(T);
        }
    }
}
