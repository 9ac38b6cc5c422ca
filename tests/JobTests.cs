/*
 * Plays the game through Program's text commands and checks the printed screen, the captured log
 * and the managers' static instances. Play feeds commands in order and keeps only the last screen.
 * NewGame boots to the menu and presses NewGame first. Logged captures what is written to the
 * console while a play runs. Chain builds a full chain from a power station through two generators
 * and a mixer to the doomsday slot. Within a test, later steps rely on the state earlier commands
 * left behind.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each job played through the start as a player would type it.
/// </summary>
public class JobTests
{
    /// <summary>
    /// With no commands this returns null; a command that can't be carried out still yields its
    /// "cannot carry out" line as the screen.
    /// </summary>
    static string Play(params string[] commands)
    {
        string screen = null;
        foreach (var command in commands)
        {
            screen = Program.Play(command);
        }
        return screen;
    }

    static string NewGame(params string[] commands)
    {
        // Boot loads the menu whatever was showing before, so each NewGame starts a freshly built
        // level.
        Program.Boot();
        return Play(new[] { "press NewGame" }.Concat(commands).ToArray());
    }

    static string Logged(Func<string> play)
    {
        // Debug.Log writes to Console.Out, so swapping the writer collects logged exceptions; the
        // finally puts the console back even when the play throws.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            play();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>
    /// A PowerStation, RED at 6,0 and YELLOW at 6,1 wired into the mixer at 7,0, wired into the doomsday slot.
    /// </summary>
    static string Chain(int mixer)
    {
        // Order: buy and place the station at 0,0, RED at 6,0, YELLOW at 6,1 and the mixer at 7,0.
        // Each wire is then made by clicking its source, pressing Connect and clicking its target:
        // 6,0 to 7,0, then 6,1 to 7,0, then 7,0 to the doomsday slot at 10,0.
        return NewGame("store power 0", "click 0 0", "store signal 0", "click 6 0", "store signal 1", "click 6 1",
            "store signal " + mixer, "click 7 0", "click 6 0", "press Connect", "click 7 0", "click 6 1", "press Connect", "click 7 0",
            "click 7 0", "press Connect", "click 10 0");
    }

    [Fact]
    public void NewGameLoadsTheLevel()
    {
        Assert.Equal("scene Menu\n", Program.Boot());
        var screen = Play("press NewGame");
        Assert.StartsWith("scene Level\nhud 0 | 1000 | 3 | TARGET: ", screen);
        // Distinct counts a slot once even when the array holds it in several cells.
        Assert.Equal(101, GridManager.instance.gridSlots.Cast<Slot>().Distinct().Count());
        Assert.Contains("store signal 4: $80 Summer", screen);
    }

    [Fact]
    public void BuyingPlacesACopyAndChargesIt()
    {
        Assert.Contains("selected PowerStation", NewGame("store power 0"));
        // Choosing the same store item again clears the selection.
        Assert.DoesNotContain("selected", Play("store power 0"));
        var screen = Play("store power 0", "click 0 0", "store signal 2", "click 3 4");
        // Money: 1000 - 100 for the station - 50 for the generator = 850; the first HUD value, 8,
        // is the station's 10 less the generator's power cost of 2.
        Assert.Contains("hud 8 | 850 |", screen);
        Assert.Contains("machine 0,0 PowerStation\nmachine 3,4 Generator BLUE\n", screen);
        // The placed machine must be a copy, not the prefab held in machinePrefabs.
        Assert.NotSame(StoreManager.instance.machinePrefabs[3], GridManager.instance.gridSlots[3, 4].placedMachine);
    }

    [Fact]
    public void SlotMenuMovesAndRefunds()
    {
        // Clicking a slot that already holds a machine opens SlotMenu.
        Assert.EndsWith("open SlotMenu\n", NewGame("store signal 0", "click 1 1", "click 1 1"));
        var screen = Play("press Move", "click 2 2");
        Assert.Contains("machine 2,2 Generator RED", screen);
        Assert.DoesNotContain("machine 1,1", screen);
        Assert.EndsWith("open \n", Play("click 10 0"));
        Chain(4);
        // Refunding a wired machine must remove exactly one onConnection handler, so the removed
        // machine stops listening.
        int handlers = ConnectionManager.onConnection.GetInvocationList().Length;
        screen = Play("click 7 0", "press Refund");
        Assert.Equal(handlers - 1, ConnectionManager.onConnection.GetInvocationList().Length);
        // After the refund, power is 10 - 2 - 2 = 6 with the Summer's 3 returned, and money is
        // 1000 - 100 - 50 - 50 - 80 + 80 = 800.
        Assert.Contains("hud 6 | 800 |", screen);
        Assert.DoesNotContain("machine 7,0", screen);
        Assert.DoesNotContain("wire", screen);
    }

    [Fact]
    public void WiringLinksAnOutputToAnInput()
    {
        var screen = NewGame("store signal 0", "click 6 0", "store signal 4", "click 7 0", "click 6 0", "press Connect");
        // Six indicators show while a wire waits for its target; clicking the empty slot 5,5
        // cancels wiring and removes them.
        Assert.Contains("indicators 6", screen);
        Assert.Contains("indicators 0", Play("click 5 5"));
        Assert.False(ConnectionManager.instance.placingConnections);
        screen = Play("click 6 0", "press Connect", "click 7 0");
        Assert.Contains("wire 6,0 -> 7,0 RED", screen);
        Assert.Contains("indicators 0", screen);
    }

    [Fact]
    public void WiringFromTheInputsSideDrawsTheLineFromTheOutput()
    {
        string screen = null;
        // Starting from the Summer's input side and then clicking the generator must still draw
        // the wire from the output at 6,0 to the input at 7,0.
        var log = Logged(() => screen = NewGame("store signal 0", "click 6 0", "store signal 4", "click 7 0", "click 7 0", "press Connect", "click 6 0"));
        Assert.DoesNotContain("Exception", log);
        Assert.Contains("wire 6,0 -> 7,0 RED", screen);
        Assert.Contains("indicators 0", screen);
        Assert.Contains("machine 7,0 Summer INVALID", screen);
    }

    [Fact]
    public void WiringPassesOverAMachineWithNoValidMix()
    {
        var log = Logged(() => NewGame("store signal 0", "click 6 0", "store signal 4", "click 7 0", "click 6 0", "press Connect", "click 7 0",
            "click 7 0", "press Connect", "click 10 0"));
        Assert.DoesNotContain("Exception", log);
        // The Summer that shows INVALID must not get linked to the doomsday input, and wiring mode
        // must end without an exception.
        Assert.Null(GridManager.instance.doomsdayWave.connections[0].link);
        Assert.False(ConnectionManager.instance.placingConnections);
    }

    [Theory]
    [InlineData(4, "Summer ORANGE")]
    [InlineData(3, "Composer RED+YELLOW")]
    public void SignalsRunThroughTheChain(int mixer, string signal)
    {
        var screen = Chain(mixer);
        // Index 4 is Summer, which is expected to turn RED and YELLOW into ORANGE; 3 is Composer,
        // which keeps both as RED+YELLOW. Split(' ')[1] takes the shape part that the doomsday
        // wave should show.
        Assert.Contains("machine 7,0 " + signal, screen);
        Assert.Contains("machine doomsday DoomsdayWave " + signal.Split(' ')[1], screen);
        Assert.Contains("wire 7,0 -> doomsday", screen);
    }

    [Fact]
    public void PlayingWinsOrCostsALife()
    {
        Chain(4);
        // The target is set directly so the outcome doesn't depend on the level's own target;
        // ORANGE matches what the Summer chain sends.
        GridManager.instance.doomsdayWave.target = new DoomsdayTarget(SignalShape.ORANGE, 500);
        Assert.EndsWith("open WinScreen\n", Play("click 10 0"));
        Chain(4);
        GridManager.instance.doomsdayWave.target = new DoomsdayTarget(SignalShape.GREEN, 500);
        // A miss costs a life: 3 becomes 2 after one, and two more misses reach 0 and open
        // LoseScreen.
        Assert.Contains("| 2 | TARGET: GREEN", Play("click 10 0"));
        Assert.EndsWith("open LoseScreen\n", Play("click 10 0", "click 10 0"));
        Assert.Equal(0, GameplayManager.instance.lives);
    }

    [Fact]
    public void PlayingDoesNothingWithoutPowerOrWhileWiring()
    {
        NewGame("store signal 0", "click 0 0");
        // With a generator but no power station, playing only logs Insufficient Power and costs no
        // life.
        Assert.Contains("Insufficient Power", Logged(() => Play("click 10 0")));
        Assert.Equal(3, GameplayManager.instance.lives);
        // The station is now placed, but Connect leaves wiring mode waiting, so the click at 10,0
        // must not play a round.
        Play("store power 0", "click 1 0", "click 0 0", "press Connect", "click 10 0");
        Assert.Equal(3, GameplayManager.instance.lives);
    }

    [Fact]
    public void MenusPauseRestartAndLeave()
    {
        NewGame();
        // Restart must leave as many onPlacement handlers as the fresh level had, so the rebuilt
        // managers don't stack subscriptions.
        int handlers = GridManager.onPlacement.GetInvocationList().Length;
        Assert.EndsWith("open PauseMenu\n", Play("store power 0", "click 0 0", "store signal 3", "click 5 5", "key Escape"));
        Assert.EndsWith("open \n", Play("key Escape"));
        var screen = Play("key Escape", "press Restart");
        Assert.StartsWith("scene Level\nhud 0 | 1000 | 3 |", screen);
        Assert.DoesNotContain("machine 0,0", screen);
        Assert.Equal(handlers, GridManager.onPlacement.GetInvocationList().Length);
        Assert.Equal("scene Menu\n", Play("key Escape", "press Menu"));
        // Back in the menu there is no grid, so a click can't be carried out.
        Assert.Equal("cannot carry out: click 0 0\n", Play("click 0 0"));
        Play("press Quit");
        Assert.True(Application.isQuitting);
    }
}
