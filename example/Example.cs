// The example: plays a game that calls each job of the analytics library once, and the Unity host that
// sends its holder the pause, the resume and the quit. Its argument is the platform, the editor when none.
using System;
using System.Diagnostics;
using System.Threading;
using net.fendenor.analytics;
using UnityEngine;

class Example {
    static readonly Stopwatch clock = Stopwatch.StartNew();

    static void Print( string text ) {
        Console.WriteLine( "{0,5:F1}s {1}", clock.Elapsed.TotalSeconds, text );
    }

    static void Main( string[] args ) {
        // The platform has to be set before Instance is first read, because the facade settles on
        // its platform when it is built. A name that Enum.Parse can't match throws here and ends
        // the run.
        Application.platform = args.Length > 0 ? Enum.Parse<RuntimePlatform>( args[0] ) : RuntimePlatform.WindowsEditor;
        AnalyticsFacade analytics;
        // Building the facade fails on a platform it does not support, such as LinuxEditor. The
        // message is then printed and Main returns without doing anything else.
        try {
            analytics = AnalyticsFacade.Instance;
        } catch ( Exception e ) {
            Print( e.Message );
            return;
        }
        // The advertising-id handler sets this, and it may run on another thread, so Main waits on
        // it instead of reading the id directly.
        var received = new ManualResetEventSlim();
        analytics.OnLog += message => Print( "log: " + message );
        analytics.OnAdvertisingIdReceived += adId => {
            Print( "advertising id received: " + adId );
            received.Set();
        };

        analytics.SetMarketType( AnalyticsFacade.AMAZON );
        analytics.StartPeakAPISession( "example-api-key", PeakAnalyticsMode.Test );
        analytics.SendEvent( "level_completed", 3, 1500, "forest", "hard", "boss", "{\"coins\":42}" );
        analytics.SendEvent( "menu_opened" );
        analytics.SendDeviceInfo( "example-device" );
        Print( "analytics user id: " + analytics.GetAnalyticsUserId() );
        analytics.SetApplicationUserId( 1234567890123L );
        analytics.ResetApplicationUserId();
        analytics.SetOffline();
        analytics.SetOnline();
        analytics.ClearData();
        analytics.RequestAdvertisingId();
        // This waits at most ten seconds. If no id arrives by then, the run carries on without it.
        received.Wait( TimeSpan.FromSeconds( 10 ) );
        Print( "device id: " + analytics.GetDeviceId() );

        // The holder's name ends in the facade's counter, as the tests read it. The value 1 holds
        // only if this is the one facade built in the process.
        var holder = GameObject.Find( "AnalyticsProxy-1" );
        holder.SendMessage( "OnApplicationPause", true );
        holder.SendMessage( "OnApplicationPause", false );
        holder.SendMessage( "OnApplicationQuit" );
    }
}
