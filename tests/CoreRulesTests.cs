/*
 * Each test builds a dispatcher, answer, spring config or test strategy directly and compares its
 * result with a hand-worked expectation; only the TestStrategy test opens a GameRun. The Listener
 * helper writes into a shared static list that Dispatch replaces before each dispatch, so every
 * assertion sees the calls of one dispatch in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Rules of the game's code that the other tests rest on.
public class CoreRulesTests
{
    /// <summary>
    /// Handlers are registered by method name, so the private OnEvent and OnStaticEvent are reached
    /// through the dispatcher rather than called here. Then lets a test act from inside a dispatch.
    /// </summary>
    class Listener
    {
        /// <summary>
        /// Static so that instance and static handlers record into the same list.
        /// </summary>
        public static List<string> Calls;
        readonly string name;
        public Action<AppEvent> Then;

        public Listener(string name) { this.name = name; }

        void OnEvent(AppEvent evt)
        {
            Calls.Add(name);
            // Then runs after the name is recorded, so a listener that stops propagation or
            // removes others still appears in the list.
            Then?.Invoke(evt);
        }

        static void OnStaticEvent(AppEvent evt) => Calls.Add("static");
    }

    /// <summary>
    /// Fires DialogCleared only, so registrations for other event types are never called.
    /// </summary>
    static List<string> Dispatch(AppEventDispatcher dispatcher)
    {
        Listener.Calls = new List<string>();
        dispatcher.DispatchEvent(AppEventType.DialogCleared);
        return Listener.Calls;
    }

    [Fact]
    public void AppEventDispatcherCallsEachRegistrationOnceInOrderUntilPropagationStops()
    {
        var dispatcher = new AppEventDispatcher("test");
        var a = new Listener("a");
        var b = new Listener("b");
        dispatcher.AddEventListener(AppEventType.DialogCleared, "OnEvent", a);
        dispatcher.AddEventListener(AppEventType.DialogCleared, "OnEvent", a);
        dispatcher.AddEventListener(AppEventType.DialogCleared, "onevent", b);
        dispatcher.AddEventListener(AppEventType.DialogCleared, "OnStaticEvent", typeof(Listener), true);
        dispatcher.AddEventListener(AppEventType.DialogOpened, "OnEvent", b);
        // Registering a twice still gives one call, and b's lower-case "onevent" reaches OnEvent.
        // The static handler, registered with a Type and true, runs last in registration order,
        // and the DialogOpened registration does not run.
        Assert.Equal(new[] { "a", "b", "static" }, Dispatch(dispatcher));

        b.Then = evt => evt.StopImmediatePropagation();
        // b stopping immediate propagation keeps the static handler after it from running, while a
        // and b have already run.
        Assert.Equal(new[] { "a", "b" }, Dispatch(dispatcher));
    }

    [Fact]
    public void AppEventDispatcherTakesRemovalsDuringADispatchAndPacksItsListAfterwards()
    {
        var dispatcher = new AppEventDispatcher("test");
        var a = new Listener("a");
        var b = new Listener("b");
        var c = new Listener("c");
        var d = new Listener("d");
        foreach (Listener listener in new[] { a, b, c })
            dispatcher.AddEventListener(AppEventType.DialogCleared, "OnEvent", listener);

        // A later listener removed while the dispatch runs is skipped, the rest still run; one added
        // runs from the next dispatch on.
        a.Then = evt =>
        {
            dispatcher.RemoveEventListener(AppEventType.DialogCleared, "OnEvent", b);
            dispatcher.AddEventListener(AppEventType.DialogCleared, "OnEvent", d);
        };
        Assert.Equal(new[] { "a", "c" }, Dispatch(dispatcher));
        a.Then = null;

        // An earlier listener removed while the dispatch runs has had its call.
        c.Then = evt => dispatcher.RemoveEventListener(AppEventType.DialogCleared, "OnEvent", a);
        // This dispatch still lists a, because a is removed only after its call; the next dispatch
        // lists just c and d.
        Assert.Equal(new[] { "a", "c", "d" }, Dispatch(dispatcher));
        c.Then = null;
        Assert.Equal(new[] { "c", "d" }, Dispatch(dispatcher));

        // Removing by type alone removes every listener of that type.
        dispatcher.RemoveEventListener(AppEventType.DialogCleared);
        Assert.Empty(Dispatch(dispatcher));
        // The emptied list still takes new registrations.
        dispatcher.AddEventListener(AppEventType.DialogCleared, "OnEvent", b);
        Assert.Equal(new[] { "b" }, Dispatch(dispatcher));
    }

    // A listener that adds another and then removes itself during a dispatch: the one after it still runs.
    [Fact]
    public void CrossEventDispatcherRunsTheNextListenerWhenOneAddsAListenerAndRemovesItself()
    {
        const Core.Events.CrossAppEventType type = Core.Events.CrossAppEventType.SHOW_HINT;
        var dispatcher = new Core.Events.CrossEventDispatcher();
        var calls = new List<string>();
        // a is declared before it is assigned so that its body can refer to itself when it removes
        // itself.
        Core.Events.EventListener a = null, b = evt => calls.Add("b"), c = evt => calls.Add("c");
        a = evt =>
        {
            calls.Add("a");
            dispatcher.AddEventListener(type, c);
            dispatcher.RemoveEventListener(type, a);
        };
        dispatcher.AddEventListener(type, a);
        dispatcher.AddEventListener(type, b);
        dispatcher.DispatchEvent(new Core.Events.CrossAppEvent(type));
        dispatcher.DispatchEvent(new Core.Events.CrossAppEvent(type));
        // Traced: the first dispatch calls a, which adds c and removes itself, then b, while the c
        // added mid-dispatch waits; the second dispatch calls b then c.
        Assert.Equal(new[] { "a", "b", "b", "c" }, calls);
    }

    // The answer reads the letters it holds, past the empty slots that an insert into a
    // later slot leaves.
    [Fact]
    public void AnswerReadsItsLettersPastEmptySlots()
    {
        var answer = new AnswerInfo();
        answer.Insert(2, LetterInfo.Create('T', 2));
        answer.Append(LetterInfo.Create('C', 0));
        // Inserting T at slot 2 leaves slots 0 and 1 empty, and Value reads C before T, so the
        // appended C lands ahead of T.
        Assert.Equal("CT", answer.Value);
    }

    // Origami values convert linearly (zero stays zero) and convert back; SpringConfig takes them.
    [Theory]
    [InlineData(40f, 7f, 230.2f, 22f)]
    [InlineData(0f, 0f, 0f, 0f)]
    public void SpringConfigConvertsOrigamiValuesAndTheConverterTurnsThemBack(float origamiTension, float origamiFriction, float tension, float friction)
    {
        // 40 and 7 give 230.2 and 22, the same values as SpringConfig.DEFAULT, and 0 gives 0; both
        // converters turn the values back to within three decimals.
        SpringConfig config = SpringConfig.FromOrigamiTensionAndFriction(origamiTension, origamiFriction);
        Assert.Equal(tension, config.tension, 3);
        Assert.Equal(friction, config.friction, 3);
        Assert.Equal(origamiTension, OrigamiValueConverter.GetOrigamiValueFromTension(config.tension), 3);
        Assert.Equal(origamiFriction, OrigamiValueConverter.GetOrigamiValueFromFriction(config.friction), 3);
        if (origamiTension == 40f)
            Assert.Equal((config.tension, config.friction), (SpringConfig.DEFAULT.tension, SpringConfig.DEFAULT.friction));
    }

    // The platform's test group picks the GamePlay variant; group 0 takes GamePlay out again.
    [Theory]
    [InlineData(0, false, TestingMode.None)]
    [InlineData(1, true, TestingMode.None)]
    [InlineData(2, true, TestingMode.B)]
    public void TestStrategyCheckTakesTheGamePlayVariantFromThePlatform(int group, bool entered, TestingMode mode)
    {
        const string variable = "REMOTE_CONFIG_COLOR_HINT_MARK_TEST_GROUP";
        using (new GameRun())
        {
            try
            {
                // Group 3 first sets a known mode C, so every case starts from the same state
                // before its own group is applied.
                Environment.SetEnvironmentVariable(variable, "3");
                TestStrategy.Check();
                Assert.Equal(TestingMode.C, TestStrategy.GetTestingMode(MultiTesting.GamePlay));

                Environment.SetEnvironmentVariable(variable, group.ToString());
                TestStrategy.Check();
                // Group 0 leaves TryEnter false with mode None. Groups 1 and 2 both enter, with
                // group 1 giving None and group 2 giving B.
                Assert.Equal(entered, TestStrategy.TryEnter(MultiTesting.GamePlay));
                Assert.Equal(mode, TestStrategy.GetTestingMode(MultiTesting.GamePlay));
            }
            finally
            {
                Environment.SetEnvironmentVariable(variable, null);
                // Checking again after the variable is cleared stops the group set here from
                // staying in force for later tests.
                TestStrategy.Check();
            }
        }
    }
}
