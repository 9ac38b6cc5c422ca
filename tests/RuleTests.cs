/*
 * Checks the signal rules with xUnit facts: how signals mix and compose, how connections link and
 * unlink between machines, how Process treats a cleared upstream signal, and when a target counts
 * as destroyed. Sig and Conn build bare signals and single connections, and each Conn gets a fresh
 * Generator holding the given signal unless an owner is passed in.
 */
using System.Linq;
using Xunit;

// The scripts share static state, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    /// <summary>
    /// Frequency comes first here so the shapes can trail as params, the reverse of the Signal
    /// constructor's order.
    /// </summary>
    static Signal Sig(float frequency, params SignalShape[] shapes)
    {
        return new Signal(shapes, frequency);
    }

    [Fact]
    public void SumSignalMixesExactSetsAndAveragesFrequency()
    {
        // Frequencies 2 and 6 average to 4, and RED plus YELLOW is an exact set that gives ORANGE.
        var orange = Signal.SumSignal(Sig(2, SignalShape.RED), Sig(6, SignalShape.YELLOW));
        Assert.Equal(new[] { SignalShape.ORANGE }, orange.Shape);
        Assert.Equal(4, orange.Frequency);
        // All three primaries give WHITE, and all three secondaries give BLACK.
        Assert.Equal(SignalShape.WHITE, Signal.SumSignal(Sig(0, SignalShape.RED), Sig(0, SignalShape.YELLOW), Sig(0, SignalShape.BLUE)).Shape[0]);
        Assert.Equal(SignalShape.BLACK, Signal.SumSignal(Sig(0, SignalShape.ORANGE), Sig(0, SignalShape.GREEN), Sig(0, SignalShape.PURPLE)).Shape[0]);
        // A set with no exact match gives INVALID, as does a single signal.
        Assert.Equal(SignalShape.INVALID, Signal.SumSignal(Sig(0, SignalShape.RED), Sig(0, SignalShape.ORANGE)).Shape[0]);
        Assert.Equal(SignalShape.INVALID, Signal.SumSignal(Sig(0, SignalShape.RED)).Shape[0]);
    }

    [Fact]
    public void ComposeSignalKeepsEachDistinctShape()
    {
        // RED arrives from both inputs but is kept once, and the frequency is (2 + 6) / 2 = 4.
        var composed = Signal.ComposeSignal(Sig(2, SignalShape.RED), Sig(6, SignalShape.RED, SignalShape.YELLOW));
        Assert.Equal(new[] { SignalShape.RED, SignalShape.YELLOW }, composed.Shape);
        Assert.Equal(4, composed.Frequency);
    }

    static Connection Conn(ConnectionType type, Signal signal = null, MachineBase owner = null)
    {
        // Every connection made here is PRIMARY, faces EAST and sits at the default position, so
        // only type, signal and owner vary.
        return new Connection(type, ConnectionPriority.PRIMARY, Direction.EAST, new IntVector2(), owner ?? new Generator { signal = signal });
    }

    [Fact]
    public void LinkRefusesTwoInputs()
    {
        Connection a = Conn(ConnectionType.INPUT), b = Conn(ConnectionType.INPUT);
        // A refused link leaves both ends unlinked.
        Assert.False(a.Link(b));
        Assert.Null(a.link);
        Assert.Null(b.link);
    }

    [Fact]
    public void LinkPassesOverOutputsWithoutAValidSignalAndStopsAtTheFirstLink()
    {
        Connection empty = Conn(ConnectionType.OUTPUT), black = Conn(ConnectionType.OUTPUT, Sig(0, SignalShape.BLACK)),
                   red = Conn(ConnectionType.OUTPUT, Sig(0, SignalShape.RED)), blue = Conn(ConnectionType.OUTPUT, Sig(0, SignalShape.BLUE));
        Connection[] inputs = { Conn(ConnectionType.INPUT), Conn(ConnectionType.INPUT) };
        // An output with a null signal and a BLACK output both count as invalid, so nothing links
        // and Link returns false.
        Assert.False(Connection.Link(inputs, new[] { empty, black }));
        // Link stops after the first pairing, so RED takes inputs[0], while BLUE and inputs[1]
        // stay unlinked.
        Assert.True(Connection.Link(inputs, new[] { empty, black, red, blue }));
        Assert.Same(red, inputs[0].link);
        Assert.Null(inputs[1].link);
        Assert.Null(blue.link);
    }

    [Fact]
    public void UnlinkClearsBothEndsAndTheOutputsSignal()
    {
        Connection output = Conn(ConnectionType.OUTPUT, Sig(0, SignalShape.RED)), input = Conn(ConnectionType.INPUT, Sig(0, SignalShape.BLUE));
        output.Link(input);
        // Unlinking from the input side clears the output owner's signal, but the input owner
        // keeps its own.
        Connection.Unlink(input);
        Assert.Null(input.link);
        Assert.Null(output.link);
        Assert.Null(((BaseSignalMachine)output.owner).signal);
        Assert.NotNull(((BaseSignalMachine)input.owner).signal);
    }

    [Fact]
    public void ProcessPassesOverAnUpstreamSignalThatUnlinkingItsOtherOutputCleared()
    {
        var source = new Generator { signal = Sig(0, SignalShape.RED) };
        var wave = new DoomsdayWave { signal = Sig(0, SignalShape.BLUE) };
        var machines = new BaseSignalMachine[] { wave, new Summer(), new Composer() };
        foreach (var machine in machines)
        {
            machine.connections = new[] { Conn(ConnectionType.INPUT), Conn(ConnectionType.INPUT) };
            // Each machine's first input is fed by its own output, and all of these outputs share
            // the same source.
            Conn(ConnectionType.OUTPUT, owner: source).Link(machine.connections[0]);
        }
        var other = Conn(ConnectionType.OUTPUT, owner: source);
        other.Link(Conn(ConnectionType.INPUT));
        // Unlinking this output clears source's signal, which every machine reads through its
        // first input.
        Connection.Unlink(other);
        foreach (var machine in machines)
        {
            machine.Process();
        }
        // After processing, the wave still holds BLUE even though its upstream signal is now null.
        Assert.Equal(SignalShape.BLUE, wave.signal.Shape[0]);
    }

    [Fact]
    public void DestroyedWhenAnyShapeMatchesButNeverBlackFirstOrNull()
    {
        var target = new DoomsdayTarget(SignalShape.YELLOW, 500);
        // One matching shape anywhere in the signal is enough.
        Assert.True(target.Destroyed(Sig(0, SignalShape.RED, SignalShape.YELLOW)));
        Assert.False(target.Destroyed(Sig(0, SignalShape.RED, SignalShape.BLUE)));
        // A BLACK first shape blocks a match even when YELLOW follows it.
        Assert.False(target.Destroyed(Sig(0, SignalShape.BLACK, SignalShape.YELLOW)));
        Assert.False(target.Destroyed(null));
    }

    [Fact]
    public void NewTargetIsNeverInvalidOrBlack()
    {
        // Three hundred draws from newTarget must contain neither INVALID nor BLACK.
        var shapes = Enumerable.Range(0, 300).Select(i => DoomsdayTarget.newTarget().targetShape).ToList();
        Assert.DoesNotContain(SignalShape.INVALID, shapes);
        Assert.DoesNotContain(SignalShape.BLACK, shapes);
    }
}
