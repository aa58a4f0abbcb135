/*
 * Checks the static ServiceLocator. A type must be registered before lookup, each registered type
 * gets exactly one lazily created instance, and InitializeServices creates the pending services
 * while keeping the ones that already exist. The locator is shared across the whole test run. Each
 * test therefore registers its own private nested type so that its registrations cannot collide
 * with those of other tests or with the application's services.
 */
using System.Collections.Generic;
using FdiTestApp.Common;
using Xunit;

namespace FdiTestApp.Tests
{
    public class ServiceLocatorTests
    {
        [Fact]
        public void AnUnregisteredTypeThrows()
        {
            Assert.Throws<KeyNotFoundException>(() => ServiceLocator.GetService<Unregistered>());
        }

        [Fact]
        public void GetServiceCreatesOneInstancePerType()
        {
            var created = 0;
            ServiceLocator.RegisterService<Single>(() => { created++; return new Single(); });

            Assert.Same(ServiceLocator.GetService<Single>(), ServiceLocator.GetService<Single>());
            // The factory runs only on the first lookup, and both calls return that same instance.
            Assert.Equal(1, created);
        }

        [Fact]
        public void InitializeServicesKeepsExistingOnesAndReportsInitialization()
        {
            ServiceLocator.RegisterService<Existing>(() => new Existing());
            var pendingCreated = 0;
            ServiceLocator.RegisterService<Pending>(() => { pendingCreated++; return new Pending(); });
            var existing = ServiceLocator.GetService<Existing>();
            var reported = false;
            // The handler reads the flag at the moment of the event, which proves
            // IsServicesInitialized is already true when ServicesIntitialized is raised.
            ServiceLocator.ServicesIntitialized += (sender, args) => reported = ServiceLocator.IsServicesInitialized;

            ServiceLocator.InitializeServices();
            // The test waits for initialization to finish before asserting.
            ServiceLocator.WaitForServiceInitialized();

            Assert.True(reported);
            Assert.Same(existing, ServiceLocator.GetService<Existing>());
            // InitializeServices created Pending once, and the later lookup reuses that instance
            // instead of calling the factory again.
            Assert.Equal(1, pendingCreated);
            ServiceLocator.GetService<Pending>();
            Assert.Equal(1, pendingCreated);
        }

        private class Unregistered
        {
        }

        private class Single
        {
        }

        private class Existing
        {
        }

        private class Pending
        {
        }
    }
}
