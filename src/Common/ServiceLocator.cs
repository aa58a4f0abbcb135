/*
 * Process-wide registry that maps a type to a factory and lazily creates one shared instance per
 * type. A type must be registered before GetService is called for it, or KeyNotFoundException is
 * thrown. InitializeServices creates every registered instance while holding a mutex, then raises
 * ServicesIntitialized. WaitForServiceInitialized blocks other threads until that has happened.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace FdiTestApp.Common
{
    public static class ServiceLocator
    {
        private static readonly Dictionary<Type, Func<object>> RegisteredServices = new Dictionary<Type, Func<object>>();
        private static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();
        private static readonly Mutex ServiceInitializationMutex = new Mutex();

        public static void RegisterService<T>(Func<object> serviceCreator)
        {
            lock (RegisteredServices)
            {
                // Dictionary.Add throws ArgumentException if the same type is registered twice.
                RegisteredServices.Add(typeof(T), serviceCreator);
            }
        }

        public static T GetService<T>()
        {
            var requiredType = typeof(T);
            if (!RegisteredServices.ContainsKey(requiredType))
            {
                throw new KeyNotFoundException("No such service registered");
            }

            return (T)GetOrCreateService(requiredType, RegisteredServices[requiredType]);
        }

        /// <summary>
        /// Check, create and read are under one lock, so each factory runs once and every caller
        /// gets the same instance.
        /// </summary>
        private static object GetOrCreateService(Type serviceType, Func<object> serviceCreator)
        {
            lock (Services)
            {
                if (!Services.ContainsKey(serviceType))
                {
                    // The factory runs while the lock is held; a factory that calls GetService on
                    // the same thread re-enters the lock, which Monitor permits.
                    Services[serviceType] = serviceCreator();
                }

                return Services[serviceType];
            }
        }

        public static void InitializeServices()
        {
            // The mutex is held across creation and the event, so WaitForServiceInitialized blocks
            // on it until both have finished.
            ServiceInitializationMutex.WaitOne();
            foreach (var serviceInfo in RegisteredServices)
            {
                GetOrCreateService(serviceInfo.Key, serviceInfo.Value);
            }
            OnServicesIntitialized();
            ServiceInitializationMutex.ReleaseMutex();
        }

        public static event EventHandler ServicesIntitialized;
        private static void OnServicesIntitialized()
        {
            IsServicesInitialized = true;
            ServicesIntitialized?.Invoke(null, EventArgs.Empty);
        }

        public static bool IsServicesInitialized { get; private set; } = false;

        public static void WaitForServiceInitialized()
        {
            // Taking and releasing the mutex waits out a running InitializeServices. The loop with
            // a short sleep covers calls made before initialization starts.
            while (!IsServicesInitialized)
            {
                ServiceInitializationMutex.WaitOne();
                ServiceInitializationMutex.ReleaseMutex();
                Thread.Sleep(1);
            }
        }
    }
}
