using System;
using Unity;
using Unity.Lifetime;

namespace Mobile.Core.Helpers
{
    /// <summary>
    /// The app's one service container. Registered services are singletons; registering a type again
    /// replaces the earlier registration, so the heads and the shared code may both register.
    /// </summary>
    public static class MobileUnity
    {
        private static readonly IUnityContainer Container = new UnityContainer();

        public static void Register<TFrom, TTo>() where TTo : TFrom
        {
            Container.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager());
        }

        public static void RegisterInstance<T>(T instance)
        {
            Container.RegisterInstance(instance);
        }

        /// <summary>
        /// An unregistered interface or abstract type gives null (callers test it with ?.); an
        /// unregistered concrete class is built by the container.
        /// </summary>
        public static T Resolve<T>()
        {
            if ((typeof(T).IsInterface || typeof(T).IsAbstract) && !Container.IsRegistered(typeof(T)))
            {
                return default;
            }

            return Container.Resolve<T>();
        }
    }
}
