using System;
using System.Collections.Generic;

namespace NordaRa.Helper
{
    /// <summary>
    /// The application's container: it keeps one shared instance per type, maps interfaces
    /// to the classes that implement them, and creates an unregistered class on its first resolve.
    /// </summary>
    public class MelretroAppContainer : IDisposable
    {
        #region Data Members

        private static readonly object _sync = new object();
        private static readonly Dictionary<Type, Type> _typeMappings = new Dictionary<Type, Type>();
        private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        #endregion

        /// <summary>
        /// Raised when the container is disposed, as the application exits.
        /// </summary>
        public event Action OnDispose;

        #region Registration

        /// <summary>
        /// Maps a type to the class that is created for it.
        /// </summary>
        public static void RegisterType<TFrom, TTo>() where TTo : TFrom
        {
            lock (_sync)
            {
                _typeMappings[typeof(TFrom)] = typeof(TTo);
            }
        }

        /// <summary>
        /// Registers the instance that the type resolves to.
        /// </summary>
        public static void RegisterInstance(Type type, object instance)
        {
            lock (_sync)
            {
                _instances[type] = instance;
            }
        }

        #endregion

        #region Resolution

        /// <summary>
        /// Returns the shared instance of the type, creating it on its first resolve.
        /// </summary>
        public static object ResolveInstance(Type type)
        {
            lock (_sync)
            {
                object instance;
                if (_instances.TryGetValue(type, out instance))
                {
                    return instance;
                }
                Type concreteType;
                if (!_typeMappings.TryGetValue(type, out concreteType))
                {
                    concreteType = type;
                }
                if (!_instances.TryGetValue(concreteType, out instance))
                {
                    instance = Activator.CreateInstance(concreteType);
                    _instances[concreteType] = instance;
                }
                _instances[type] = instance;
                return instance;
            }
        }

        /// <summary>
        /// Returns the shared instance of T, creating it on its first resolve.
        /// </summary>
        public static T ResolveInstance<T>()
        {
            return (T)ResolveInstance(typeof(T));
        }

        #endregion

        /// <summary>
        /// Raises OnDispose.
        /// </summary>
        public void Dispose()
        {
            OnDispose?.Invoke();
        }
    }
}
