/*
 * Checks how FdiService switches providers by name. Each OpenFdi call is expected to create a new
 * IFdi, dispose the previous one, update SelectedFdi and raise FdiChanged once. If the name is
 * unknown, the call is expected to throw and leave no provider selected. The earlier provider is
 * still disposed in that case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fdi.Interface;
using Fdi.Interface.HealthCheck;
using FdiTestApp.Model.FdiServiceModel;
using Xunit;

namespace FdiTestApp.Tests
{
    public class FdiServiceTests
    {
        [Fact]
        public void OpenFdiOpensEachProviderAndDisposesThePreviousOne()
        {
            var service = new FdiService();
            var changes = 0;
            service.FdiChanged += (sender, args) => changes++;
            var opened = new List<IFdi>();

            foreach (var name in service.AvailableFdis)
            {
                service.OpenFdi(name);

                Assert.Equal(name, service.SelectedFdi);
                // Every open must create a fresh instance, never hand back one opened before.
                Assert.DoesNotContain(service.Fdi, opened);
                // The providers are kept after the loop so that their status can be read once they
                // have been replaced.
                opened.Add(service.Fdi);
            }

            // A disposed provider reports that it is closed.
            Assert.Equal(
                new[] { HealthStatus.Unknown, HealthStatus.Unknown, HealthStatus.Ok },
                opened.Select(fdi => fdi.HealthCheck.Status));

            // The loop opens providers in this order, so only the last one, Simulator, stays open
            // and reports Ok.
            Assert.Equal(new[] { "Bruker", "Velox", "Simulator" }, service.AvailableFdis);
            // One FdiChanged event is expected per open.
            Assert.Equal(3, changes);
        }

        [Fact]
        public void OpenFdiWithAnUnknownNameThrowsAndLeavesNoProvider()
        {
            var service = new FdiService();
            service.OpenFdi("Bruker");
            var previous = service.Fdi;
            var changes = 0;
            // The counter is attached after the first open, so it counts only the failing call.
            service.FdiChanged += (sender, args) => changes++;

            Assert.Throws<InvalidOperationException>(() => service.OpenFdi("Unknown"));

            Assert.Null(service.Fdi);
            Assert.Null(service.SelectedFdi);
            // The failing call still raises FdiChanged once, because the selection is cleared.
            Assert.Equal(1, changes);
            // The previous provider is disposed even though the new name was not found.
            Assert.Equal(HealthStatus.Unknown, previous.HealthCheck.Status);
        }
    }
}
