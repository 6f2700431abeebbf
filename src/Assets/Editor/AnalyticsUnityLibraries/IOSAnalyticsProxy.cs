/*
 * Implements the proxy on iOS by calling C functions linked into the app binary through P/Invoke
 * with the __Internal library name. Each override maps one-to-one onto a native function,
 * converting nullable ints to strings and the mode enum to an int. Session start and stop also log
 * through NativeCallLog. Pause and resume do nothing here, so Unity's pause messages have no
 * native effect on this platform.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace net.fendenor.analytics {
    class IOSAnalyticsProxy : AnalyticsProxy {
        #region Native Interface Defs

        /// <summary>
        /// __Internal makes the runtime resolve these externs among the symbols statically linked
        /// into the player rather than in a separate library.
        /// </summary>
        [DllImport( "__Internal" )]
        static extern void startPeakAPISession(string apiKey, int mode);

        [DllImport( "__Internal" )]
        static extern void stopSession();

        [DllImport( "__Internal" )]
        static extern void sendEvent(
                string n,
                string l,
                string v,
                string st1,
                string st2,
                string st3,
                string data
        );

        [DllImport( "__Internal" )]
        static extern void sendDeviceInfo( string data );

        [DllImport( "__Internal" )]
        static extern string getAnalyticsUserId();

        [DllImport( "__Internal" )]
        static extern string getDeviceId();

        [DllImport( "__Internal" )]
        static extern void requestAdvertisingId( string gameObjectName );

        [DllImport( "__Internal" )]
        static extern void setApplicationUserId( long userId );

        [DllImport( "__Internal" )]
        static extern void resetApplicationUserId();

        [DllImport( "__Internal" )]
        static extern void setOnline();

        [DllImport( "__Internal" )]
        static extern void setOffline();

        [DllImport( "__Internal" )]
        static extern void clearData();

        #endregion

        #region Platform Specific Implementations

        public override void StartPeakAPISession( string apiKey, PeakAnalyticsMode mode ) {
            // The enum is cast to its declared position, so Production is sent as 0 and Test as 1.
            startPeakAPISession( apiKey, (int)mode);
            NativeCallLog( "PeakAPI Session Started." );
        }

        public override void StopSession() {
            stopSession();
            NativeCallLog( "Session Stopped." );
        }

        public override void SendEvent( string n, int? l = null, int? v = null, string st1 = null, string st2 = null, string st3 = null, string data = null ) {
            // As on Android, a null level or value stays null and 7 becomes "7".
            var level = l == null ? null : l.ToString();
            var value = v == null ? null : v.ToString();
            sendEvent( n, level, value, st1, st2, st3, data );
        }

        public override void SendDeviceInfo( string data = null ) {
            sendDeviceInfo( data );
        }

        public override string GetAnalyticsUserId() {
            return getAnalyticsUserId();
        }

        public override void SetApplicationUserId( long userId ) {
            setApplicationUserId( userId );
        }

        public override void ResetApplicationUserId() {
            resetApplicationUserId();
        }

        public override void SetOnline() {
            setOnline();
        }

        public override void SetOffline() {
            setOffline();
        }

        public override void ClearData() {
            clearData();
        }

        public override void RequestAdvertisingId() {
            // Passes the name of the holder GameObject the facade created, such as
            // AnalyticsProxy-1, and returns at once without an id.
            requestAdvertisingId( gameObject.name );
        }

        public override string GetDeviceId() {
            return getDeviceId();
        }

        public override void OnPause() { }

        public override void OnResume() { }

        #endregion
    }
}
