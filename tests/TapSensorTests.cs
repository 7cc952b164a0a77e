/*
 * Tests the tap path at three levels: the sensor, TapSensorTrigger with its TriggerObject wrapper,
 * and MagicMoveTriggerHandler on top. Tests wait for events through TaskCompletionSource, each
 * wait bounded to ten seconds. Service failures are produced by setting environment variables the
 * service reads, then clearing them. Parallel runs are disabled so one test's variable cannot leak
 * into another running test.
 */
using System;
using System.Threading.Tasks;
using EllipticLabsLibrary;
using MagicMove.Triggers;
using TriggerTapSensor;
using UnisonPluginSDK;
using Xunit;

// The sensor's service is the stand-in in stubs/EllipticLabsAPI, one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class TapSensorTests
    {
        internal static readonly byte[] Data = { 1, 2, 3 };

        internal static async Task<T> Within<T>(TaskCompletionSource<T> source)
        {
            // WhenAny returns whichever task ends first. If the delay wins, Assert.Same fails, so
            // a missing event fails the test after ten seconds instead of hanging. Result then
            // doesn't block, because the task has completed.
            Assert.Same(source.Task, await Task.WhenAny(source.Task, Task.Delay(TimeSpan.FromSeconds(10))));
            return source.Task.Result;
        }

        /// <summary>Runs with the stand-in's environment variable set, and clears it after.</summary>
        internal static async Task WithService(string variable, string value, Func<Task> run)
        {
            Environment.SetEnvironmentVariable(variable, value);
            try
            {
                await run();
            }
            finally
            {
                // This runs even when an assertion inside throws, so the next test starts with the
                // service up.
                Environment.SetEnvironmentVariable(variable, null);
            }
        }

        [Fact]
        public async Task HandlerStartsRaisesTapsReportsARestartAndStops()
        {
            // The order matters: the Ok status follows StartTap. Simulation mode makes SendData
            // produce a tap. With the service down, SendData returns false and a Restart status
            // follows.
            var handler = new MagicMoveTriggerHandler();
            var ok = new TaskCompletionSource<bool>();
            var restart = new TaskCompletionSource<bool>();
            var tapped = new TaskCompletionSource<bool>();
            handler.TapStatusChanged += code =>
            {
                // TrySetResult is used because the same status may arrive more than once, and a
                // second SetResult would throw.
                if (code == MagicMoveTriggersStatusCode.Ok) ok.TrySetResult(true);
                if (code == MagicMoveTriggersStatusCode.Restart) restart.TrySetResult(true);
            };
            handler.TapTriggered += () => tapped.TrySetResult(true);

            Assert.True(await handler.StartTap());
            await Within(ok);
            Assert.True(await handler.SetTapSimulationMode(true));
            Assert.True(await handler.SendData(Data));
            await Within(tapped);

            await WithService("ELABS_SERVICE_DOWN", "1", async () =>
            {
                Assert.False(await handler.SendData(Data));
                await Within(restart);
            });
            await handler.StopTap();
        }

        [Fact]
        public async Task StartFailsOnAServiceThatIsDownOrOfAnotherVersion()
        {
            var trigger = new TapSensorTrigger();
            // Each failure is set only for its own Start call: first the service down, then a
            // reported version other than the expected one.
            await WithService("ELABS_SERVICE_DOWN", "1", async () => Assert.False(await trigger.Start()));
            await WithService("ELABS_SERVICE_VERSION", "10001.0", async () => Assert.False(await trigger.Start()));
            // After both refused starts the trigger is inactive, and it rejects incoming data.
            Assert.False(trigger.Active);
            Assert.False(await trigger.PassDataFromDevice(Data));
        }

        [Fact]
        public void SensorOpensAgainAfterAClose()
        {
            using (var sensor = new EllipticLabsSensor())
            {
                Assert.True(sensor.Open());
                Assert.True(sensor.Close());
                // A second Open after Close must succeed. The using block disposes the sensor when
                // the test ends.
                Assert.True(sensor.Open());
            }
        }

        [Fact]
        public async Task TriggerObjectPassesTapsOnAndStopsOnARuntimeFailure()
        {
            var trigger = new TapSensorTrigger();
            // Started is set by hand so the test can see the wrapper clear it when the runtime
            // failure arrives.
            var wrapper = new TriggerObject(trigger) { Started = true };
            var ready = new TaskCompletionSource<bool>();
            var tapped = new TaskCompletionSource<TriggerObject>();
            var failed = new TaskCompletionSource<bool>();
            trigger.StateChanged += ok => { if (ok) ready.TrySetResult(true); };
            wrapper.Triggered += item => tapped.TrySetResult(item);
            trigger.RuntimeFailure += () => failed.TrySetResult(true);

            Assert.True(await trigger.Start());
            await Within(ready);
            Assert.True(await trigger.DebugSimulationMode(true));
            Assert.True(await trigger.PassDataFromDevice(Data));
            // Triggered hands on the wrapper itself, not the inner trigger.
            Assert.Same(wrapper, await Within(tapped));

            await WithService("ELABS_SERVICE_DOWN", "1", async () =>
            {
                Assert.False(await trigger.PassDataFromDevice(Data));
                await Within(failed);
            });
            Assert.False(wrapper.Started);
            await trigger.Stop();
        }
    }
}
