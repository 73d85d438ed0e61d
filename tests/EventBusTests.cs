/*
 * Checks the static per-type event bus using a private Ping event: duplicate registration,
 * deregistration, and a binding removed during a raise. Each EventBus<T> holds shared static
 * state, so parallel test runs are turned off for the whole assembly.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EventBusTests
{
    struct Ping : IEvent
    {
        public int n;
    }

    [Fact]
    public void RaiseRunsBothCallbacksOfEachBindingOnce()
    {
        var seen = new List<string>();
        // A binding carries both a typed callback and a no-argument one; registering it twice
        // still runs each only once per raise.
        var binding = new EventBinding<Ping>(e => seen.Add("typed " + e.n));
        binding.Add(() => seen.Add("no args"));
        EventBus<Ping>.Register(binding);
        EventBus<Ping>.Register(binding);

        EventBus<Ping>.Raise(new Ping { n = 7 });
        EventBus<Ping>.Deregister(binding);
        EventBus<Ping>.Raise(new Ping { n = 8 });

        Assert.Equal(new[] { "typed 7", "no args" }, seen);
    }

    [Fact]
    public void BindingDeregisteredDuringRaiseDoesNotRun()
    {
        var seen = new List<string>();
        EventBinding<Ping> first = null, second = null;
        // Each callback removes the other, so whichever runs first stops the second. The test
        // asserts one entry without fixing which one.
        first = new EventBinding<Ping>(() => { seen.Add("first"); EventBus<Ping>.Deregister(second); });
        second = new EventBinding<Ping>(() => { seen.Add("second"); EventBus<Ping>.Deregister(first); });
        EventBus<Ping>.Register(first);
        EventBus<Ping>.Register(second);

        EventBus<Ping>.Raise(new Ping());
        // Both bindings are deregistered again so that none lingers on the static bus for later
        // tests.
        EventBus<Ping>.Deregister(first);
        EventBus<Ping>.Deregister(second);

        Assert.Single(seen);
    }
}
