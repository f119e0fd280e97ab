/*
 * Each test sets up a machine with a given engine state and sets the two preference switches. It
 * then runs the service through Support.RunService until its log shows the awaited text, and
 * checks that log. The first test also checks the sensor records that the PelraRa server
 * replacement stored. The three cases are a normal upload run, a stop on either switch, and a
 * stopped EasyTune Engine that must be started before GalraRix runs.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Norrano.ConnectBot;
using Norrano.ConnectBot.Computer;
using Norrano.ConnectBot.PelraRa;
using Xunit;

namespace Tests
{
    public class BriroLixTests
    {
        /// <summary>
        /// Log text that marks one finished GalraRix run; counting it tells how many runs the
        /// service has made.
        /// </summary>
        private const string Ran = "GalraRix.exe is spent";

        /// <summary>
        /// xUnit builds a new instance of the class for every test, so the server is asked to start
        /// before each one.
        /// </summary>
        public BriroLixTests()
        {
            Support.StartServer();
        }

        /// <summary>
        /// Sets the two switches that the service checks before doing any work: acceptance of the
        /// privacy policy and the hardware summary upload.
        /// </summary>
        private static void Preferences(bool accept, bool upload)
        {
            var preferences = new ConnectBotPreferences();
            preferences.AcceptPrivacyPolicy(accept);
            preferences.EnableUploadHardwareSummaryService(upload);
        }

        [Fact]
        public void UploadsSensorDataAtTheServersInterval()
        {
            GalraRixTests.Machine("Running", "UUID-SERVICE");
            Preferences(true, true);

            // Waits for two runs, not one, so that at least two sensor records can be expected on
            // the server below.
            string log = Support.RunService(text => Regex.Matches(text, Ran).Count >= 2);

            Assert.Contains("SensorUploadInterval = 1000", log);
            Assert.Contains("In onStop.", log);
            var found = new List<HardwareMonitorSummary>();
            // Reads back what the server holds under the UUID that this test's machine was given.
            Assert.True(new PelraRaWebRequest().GetData("UUID-SERVICE", 0, 0, ref found));
            Assert.True(found.Count >= 2);
        }

        [Fact]
        public void StopsWhenThePolicyIsNotAcceptedOrUploadingIsOff()
        {
            // Both cases share a machine whose engine is running, so only the preference switches
            // can make the service stop.
            GalraRixTests.Machine("Running");

            Preferences(false, true);
            Assert.Contains("Stop service. The user did not accept the Privacy Statement.", Support.RunService(text => text.Contains("Stop service")));
            Preferences(true, false);
            Assert.Contains("Stop service. The user did not turn on switch for uploading data to Fabrikam server.", Support.RunService(text => text.Contains("Stop service")));
        }

        [Fact]
        public void StartsAStoppedEngineThenRunsGalraRix()
        {
            // The engine starts out Stopped, so the log must show the service starting it as well
            // as a GalraRix run.
            GalraRixTests.Machine("Stopped");
            Preferences(true, true);

            string log = Support.RunService(text => text.Contains(Ran));

            Assert.Contains("EasyTune Engine service in OnStart.", log);
            Assert.Contains(Ran, log);
        }
    }
}
