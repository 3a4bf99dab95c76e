/*
 * Tests BaseAction through SampleAction, whose work is a delegate passed to its constructor. The
 * tests cover four cases: a normal run, work that throws, cancellation through the action's token,
 * and the progress arithmetic. Status goes from InQueue to Running and then to Finished or Failed.
 * Report writes protocol items or progress steps, and Start forwards each progress report to the
 * IProgress it is given.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RALRARIX.Pro.Components.Actions;
using RALRARIX.Pro.Components.Protocols;
using Xunit;

namespace RALRARIX.Tests.Components
{
    /// <summary>How an action (RALRARIX.Pro.Components BaseAction) runs, fails, is cancelled and reports progress.</summary>
    public class ActionTests
    {
        /// <summary>An action as the ISKN actions write them: reports, observes its token, may fail.</summary>
        class SampleAction : BaseAction
        {
            /// <summary>
            /// Both start paths call Work: the async one returns its task and the sync one blocks
            /// on it.
            /// </summary>
            public Func<SampleAction, Task> Work;
            public SampleAction(Func<SampleAction, Task> work) { Title = "Sample"; Protocol.ActionTitle = Title; Work = work; }
            protected override Task StartInternalAsync() => Work(this);
            protected override void StartInternal() => Work(this).GetAwaiter().GetResult();
            public void Say(string message) => Report(message);
            /// <summary>
            /// Fail only writes an Error item. The Failed status comes from the exception the work
            /// throws after it.
            /// </summary>
            public void Fail(Exception e) => Report("failed", ProtocolItemSeverity.Error, e);
            public void Step(ActionProgress p) => Report(p);
            /// <summary>
            /// This exposes the token that Cancel signals, so the work can pass it to awaited
            /// calls.
            /// </summary>
            public CancellationToken CancelToken => Token.Token;
        }

        [Fact]
        public async Task StartAsync_RunsTheWork_AndEndsFinished()
        {
            var statuses = new List<ActionStatus>();
            var action = new SampleAction(a => { a.Say("done"); return Task.CompletedTask; });
            // The handler records each Status change. A run should raise exactly two changes, to
            // Running and then to Finished.
            action.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(BaseAction.Status)) statuses.Add(action.Status); };
            Assert.Equal(ActionStatus.InQueue, action.Status);

            await action.StartAsync();

            Assert.Equal(new[] { ActionStatus.Running, ActionStatus.Finished }, statuses);
            var item = Assert.Single(action.Protocol.Items);
            // Report(string) writes an Information item and also sets ProgressMessage.
            Assert.Equal(("done", ProtocolItemSeverity.Information), (item.Message, item.Severity));
            Assert.Equal("done", action.ProgressMessage);
        }

        [Fact]
        public async Task StartAsync_OfAThrowingAction_EndsFailed_WithItsProtocolItem_AndRethrows()
        {
            var error = new InvalidOperationException("broken table");
            // The work throws the same instance it reported, so the protocol item and the rethrown
            // exception can be compared by reference.
            var action = new SampleAction(a => { a.Fail(error); throw error; });

            // StartAsync rethrows the work's exception itself, not a wrapper, as Assert.Same
            // checks.
            var thrown = await Assert.ThrowsAsync<InvalidOperationException>(() => action.StartAsync());

            Assert.Same(error, thrown);
            Assert.Equal(ActionStatus.Failed, action.Status);
            var item = Assert.Single(action.Protocol.Items);
            Assert.Equal(ProtocolItemSeverity.Error, item.Severity);
            Assert.Same(error, item.Exception);
        }

        [Fact]
        public async Task Cancel_SignalsTheToken_SoAnActionObservingItEndsFailed()
        {
            // Cancel is only called once the work has started, so the token is signalled while the
            // work is waiting on it.
            var started = new TaskCompletionSource<bool>();
            var action = new SampleAction(async a =>
            {
                started.SetResult(true);
                await Task.Delay(Timeout.Infinite, a.CancelToken);
            });

            var run = action.StartAsync();
            await started.Task;
            // Task.Delay ends with a TaskCanceledException, which is an
            // OperationCanceledException. Cancellation yields Failed and not a status of its own.
            action.Cancel();

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => run);
            Assert.Equal(ActionStatus.Failed, action.Status);
        }

        [Fact]
        public void Progress_ValuesAreIncrements_ZeroResets_SubProgressAdvancesTheMain_AndStartForwardsEveryReport()
        {
            var forwarded = new List<ActionProgress>();
            var action = new SampleAction(a =>
            {
                a.Step(new ActionProgress(maxValue: 200));
                // Values are increments: 30 and then 20 give 50.
                a.Step(new ActionProgress(value: 30));
                a.Step(new ActionProgress(value: 20));
                Assert.Equal(50, a.ProgressValue);
                // A value of 0 resets the progress to 0 instead of adding nothing.
                a.Step(new ActionProgress(value: 0));
                Assert.Equal(0, a.ProgressValue);
                // Sub progress 30 of 60 is 50 % of one hundred main steps.
                a.Step(new ActionProgress(subMaxValue: 60));
                // This raises the main value from 0 to 50, because 30 of 60 is 50 %.
                a.Step(new ActionProgress(subValue: 30));
                // A sub step whose percentage the main value already holds (300 of 600) adds nothing.
                a.Step(new ActionProgress(subMaxValue: 600));
                // Sub values add up too: 30 + 270 = 300, and 300 of 600 is still 50 %, so the main
                // value stays 50.
                a.Step(new ActionProgress(subValue: 270));
                return Task.CompletedTask;
            });

            // The synchronous Start with SyncProgress delivers the reports in order on this
            // thread, so they can be counted right after the call.
            action.Start(new SyncProgress(forwarded.Add));

            Assert.Equal((200, 50, 300, 600), (action.ProgressMaxValue, action.ProgressValue, action.SubProgressValue, action.SubProgressMaxValue));
            // The derived main step (50) is forwarded before the sub step that caused it.
            Assert.Equal(9, forwarded.Count);
            Assert.Equal((50, 30), (forwarded[5].Value, forwarded[6].SubValue));
        }

        /// <summary>
        /// Progress&lt;T&gt; may post its callbacks through a synchronization context. This class
        /// calls the delegate directly instead.
        /// </summary>
        class SyncProgress : IProgress<ActionProgress>
        {
            readonly Action<ActionProgress> _report;
            public SyncProgress(Action<ActionProgress> report) { _report = report; }
            public void Report(ActionProgress value) => _report(value);
        }
    }
}
