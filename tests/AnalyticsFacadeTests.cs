/*
 * Checks each platform branch of AnalyticsFacade by building a fresh facade per test and comparing
 * what its OnLog and OnAdvertisingIdReceived events deliver. On the editor and desktop player
 * platforms the log texts come from the facade itself. On Android they are the stub PeakAnalytics
 * reports, which come back through the holder's NativeCallLog. On iPhone the calls go to the
 * native side, and only the start and stop messages reach the log. Tests run one at a time because
 * they share static state: the platform, PlayerPrefs, the GameObject list and the facade's
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace net.fendenor.analytics {
    // Each test makes its own facade, on the platform it sets, through the facade's private constructor.
    public class AnalyticsFacadeTests {
        /// <summary>
        /// Holds every OnLog message of this test's facade in arrival order. The tests compare the
        /// whole list, so an extra or missing call fails them.
        /// </summary>
        readonly List<string> logs = new List<string>();
        /// <summary>
        /// Only the first advertising id completes this. TrySetResult ignores any later one, so a
        /// test that requests twice does not throw.
        /// </summary>
        readonly TaskCompletionSource<string> advertisingId = new TaskCompletionSource<string>();
        /// <summary>
        /// This is the object that receives the engine's messages for this test's facade. Start
        /// finds it by name.
        /// </summary>
        GameObject holder;

        AnalyticsFacade Start( RuntimePlatform platform ) {
            Application.platform = platform;
            // Passing true lets Activator use the non-public constructor, so each test gets a new
            // facade instead of the shared Instance. Any exception from that constructor arrives
            // wrapped in a TargetInvocationException.
            var facade = (AnalyticsFacade)Activator.CreateInstance( typeof( AnalyticsFacade ), true );
            facade.OnLog += message => logs.Add( message );
            facade.OnAdvertisingIdReceived += adId => advertisingId.TrySetResult( adId );
            // The counter is read right after construction, so its value names this facade's
            // holder and not an older one still in the GameObject list.
            var counter = typeof( AnalyticsFacade ).GetField( "counter", BindingFlags.NonPublic | BindingFlags.Static );
            holder = GameObject.Find( "AnalyticsProxy-" + counter.GetValue( null ) );
            return facade;
        }

        string ReceivedAdvertisingId() {
            // The test fails if no id arrives within ten seconds. Once Wait has succeeded, Result
            // is already set and does not block.
            Assert.True( advertisingId.Task.Wait( TimeSpan.FromSeconds( 10 ) ) );
            return advertisingId.Task.Result;
        }

        /// <summary>
        /// SendMessage in the stub invokes each handler synchronously, so everything these three
        /// messages log is in the list before this returns.
        /// </summary>
        void PauseResumeQuit() {
            holder.SendMessage( "OnApplicationPause", true );
            holder.SendMessage( "OnApplicationPause", false );
            holder.SendMessage( "OnApplicationQuit" );
        }

        [Fact]
        public void EditorLogsEachCall() {
            var facade = Start( RuntimePlatform.WindowsEditor );
            facade.StartPeakAPISession( "key", PeakAnalyticsMode.Production );
            facade.SendEvent( "boss" );
            facade.SendDeviceInfo( "phone" );
            facade.SetApplicationUserId( 7 );
            facade.ResetApplicationUserId();
            facade.SetOffline();
            facade.SetOnline();
            facade.ClearData();
            facade.StopSession();
            Assert.Equal( new[] { "PeakAPI Session Started.", "Event boss sent.", "DeviceInfo Sent for phone",
                "Application user id is set to 7", "Application user id is reset.", "SDK is offline.", "SDK is online.",
                "ClearData is called.", "Session Stopped." }, logs );
        }

        [Fact]
        public void EditorMakesTheAnalyticsUserIdOnceAndKeepsIt() {
            var userId = Start( RuntimePlatform.OSXEditor ).GetAnalyticsUserId();
            // The editor keeps its generated id under the PlayerPrefs key Editor_S. A second
            // facade, even on WindowsPlayer, reads the stored id back instead of making a new one.
            Assert.Equal( userId, PlayerPrefs.GetString( "Editor_S" ) );
            Assert.Equal( userId, Start( RuntimePlatform.WindowsPlayer ).GetAnalyticsUserId() );
        }

        [Fact]
        public void EditorDeviceIdIsTheMachine() {
            Assert.Equal( "Local:" + Environment.MachineName, Start( RuntimePlatform.WindowsEditor ).GetDeviceId() );
        }

        [Fact]
        public void EditorAdvertisingIdArrivesAfterItsDelay() {
            var facade = Start( RuntimePlatform.WindowsEditor );
            var clock = Stopwatch.StartNew();
            facade.RequestAdvertisingId();
            // This is checked straight away to show that the id is delivered later, not during the
            // call. The check below then expects at least three seconds to have passed.
            Assert.False( advertisingId.Task.IsCompleted );
            Assert.Equal( "test-ad-id-123", ReceivedAdvertisingId() );
            Assert.True( clock.Elapsed >= TimeSpan.FromSeconds( 3 ) );
            Assert.Equal( new[] { "Advertising id requested..." }, logs );
        }

        [Fact]
        public void EditorSessionStopsWhenTheGameQuits() {
            // OSXPlayer follows the editor path. On that path pause and resume log nothing, and
            // only quit stops the session.
            Start( RuntimePlatform.OSXPlayer );
            PauseResumeQuit();
            Assert.Equal( new[] { "Session Stopped." }, logs );
        }

        [Fact]
        public void OtherPlatformsAreRefused() {
            Application.platform = RuntimePlatform.LinuxEditor;
            var error = Assert.Throws<TargetInvocationException>( () => Activator.CreateInstance( typeof( AnalyticsFacade ), true ) );
            // Because the instance is created through reflection, the constructor's own exception
            // and its message are found in InnerException.
            Assert.Equal( "Unsupported analytics system.", error.InnerException.Message );
        }

        [Fact]
        public void AndroidSessionPassesTheMode() {
            var facade = Start( RuntimePlatform.Android );
            facade.StartPeakAPISession( "key", PeakAnalyticsMode.Production );
            facade.StartPeakAPISession( "key", PeakAnalyticsMode.Test );
            facade.StopSession();
            // The stub joins its arguments with spaces, so these lines show the mode passed as
            // lower-case text.
            Assert.Equal( new[] { "startPeakAPI key production", "startPeakAPI key test", "stop" }, logs );
        }

        [Fact]
        public void AndroidEventsPassLevelAndValueAsText() {
            var facade = Start( RuntimePlatform.Android );
            facade.SendEvent( "boss", 12, 300, "a", "b", "c", "{}" );
            facade.SendEvent( "menu" );
            // Level 12 and value 300 arrive at the stub as strings. The one-argument overload
            // passes null for the other six arguments, and Report writes each of them as null.
            Assert.Equal( new[] { "sendEvent boss 12 300 a b c {}", "sendEvent menu null null null null null null" }, logs );
        }

        [Fact]
        public void AndroidApplicationUserIdIsSetAndReset() {
            var facade = Start( RuntimePlatform.Android );
            facade.SetApplicationUserId( 1234567890123L );
            facade.ResetApplicationUserId();
            Assert.Equal( new[] { "setUserId 1234567890123", "resetUserId" }, logs );
        }

        [Fact]
        public void AndroidAdvertisingIdIsAskedForTheMarketAndArrives() {
            var facade = Start( RuntimePlatform.Android );
            facade.RequestAdvertisingId();
            facade.SetMarketType( AnalyticsFacade.AMAZON );
            facade.RequestAdvertisingId();
            // The market is passed as a number: 1 before SetMarketType, and 4 after AMAZON is set.
            Assert.Equal( new[] { "getAdvertisingIdAsync 1", "getAdvertisingIdAsync 4" }, logs );
            Assert.NotEmpty( ReceivedAdvertisingId() );
        }

        [Fact]
        public void AndroidOtherCallsReachTheJavaSide() {
            var facade = Start( RuntimePlatform.Android );
            // The stub reports a null device info as the text null.
            facade.SendDeviceInfo( null );
            facade.SetOffline();
            facade.SetOnline();
            facade.ClearData();
            Assert.Equal( new[] { "sendDeviceInfo null", "setOffline", "setOnline", "clearData" }, logs );
            // The ids are asked for only after the log check, because each getter on the Java side
            // also reports its own call to the log.
            Assert.NotEmpty( facade.GetAnalyticsUserId() );
            Assert.NotEmpty( facade.GetDeviceId() );
        }

        [Fact]
        public void AndroidPauseResumeAndQuitReachTheJavaSide() {
            Start( RuntimePlatform.Android );
            PauseResumeQuit();
            // Pause with true reaches onPause, pause with false reaches onResume, and quit reaches
            // stop.
            Assert.Equal( new[] { "onPause", "onResume", "stop" }, logs );
        }

        [Fact]
        public void IOSIdsComeFromTheNativeSide() {
            var facade = Start( RuntimePlatform.IPhonePlayer );
            Assert.StartsWith( "user-", facade.GetAnalyticsUserId() );
            // Two reads return the same id, so the id is kept between calls.
            Assert.Equal( facade.GetAnalyticsUserId(), facade.GetAnalyticsUserId() );
            Assert.StartsWith( "device-", facade.GetDeviceId() );
        }

        [Fact]
        public void IOSAdvertisingIdComesBackThroughUnitySendMessage() {
            // The reply comes back through the UnitySendMessage callback that the stub Application
            // registers when the platform is set to IPhonePlayer.
            Start( RuntimePlatform.IPhonePlayer ).RequestAdvertisingId();
            Assert.StartsWith( "ad-", ReceivedAdvertisingId() );
        }

        [Fact]
        public void IOSOtherCallsReachTheNativeSide() {
            var facade = Start( RuntimePlatform.IPhonePlayer );
            facade.StartPeakAPISession( "key", PeakAnalyticsMode.Test );
            facade.SendEvent( "boss", 12, 300, "a", "b", "c", "{}" );
            facade.SendEvent( "menu" );
            facade.SendDeviceInfo( null );
            facade.SetApplicationUserId( 1234567890123L );
            facade.ResetApplicationUserId();
            facade.SetOffline();
            facade.SetOnline();
            facade.ClearData();
            PauseResumeQuit();
            // On iPhone only the session start and the stop on quit are logged. The other calls,
            // along with pause and resume, add nothing to the log.
            Assert.Equal( new[] { "PeakAPI Session Started.", "Session Stopped." }, logs );
        }
    }
}
