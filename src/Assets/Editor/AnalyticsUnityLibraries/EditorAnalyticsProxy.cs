/*
 * Stands in for the native analytics SDK in the editor and desktop players. Most calls only emit a
 * log message through NativeCallLog, which reaches the facade's OnLog. Two calls return stable
 * local values. RequestAdvertisingId imitates the native asynchronous reply with a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace net.fendenor.analytics {
    public delegate void SimpleAction();

    class EditorAnalyticsProxy : AnalyticsProxy {
        public override void StartPeakAPISession( string apiKey, PeakAnalyticsMode mode ) {
            NativeCallLog( "PeakAPI Session Started." );
        }

        public override void StopSession() {
            NativeCallLog( "Session Stopped." );
        }

        public override void SendEvent( string n, int? l = null, int? v = null, string st1 = null, string st2 = null, string st3 = null, string data = null ) {
            NativeCallLog( "Event " + n + " sent." );
        }

        public override void SendDeviceInfo( string data = null ) {
            NativeCallLog( "DeviceInfo Sent for " + data );
        }

        public override string GetAnalyticsUserId() {
            if ( PlayerPrefs.HasKey( "Editor_S" ) )
                return PlayerPrefs.GetString( "Editor_S" );

            // The first call derives an id from the seconds elapsed since DateTime.MinValue and
            // stores it in PlayerPrefs. Later calls and later runs return the same string until
            // that key is deleted.
            var userId = (DateTime.Now - DateTime.MinValue).TotalSeconds.ToString();
            PlayerPrefs.SetString( "Editor_S", userId );
            return userId;
        }

        public override void SetApplicationUserId( long userId ) {
            NativeCallLog( "Application user id is set to " + userId );
        }

        public override void ResetApplicationUserId() {
            NativeCallLog( "Application user id is reset." );
        }

        public override void RequestAdvertisingId() {
            NativeCallLog( "Advertising id requested..." );
            // After three seconds the fixed id is raised through NativeCallAdvertisingIdReceived,
            // the same path a native reply would take to the facade.
            StartCoroutine( DelayedAction( () => {
                NativeCallAdvertisingIdReceived( "test-ad-id-123" );
            } ) );
        }

        public override string GetDeviceId() {
            return "Local:" + Environment.MachineName;
        }

        IEnumerator DelayedAction( SimpleAction action ) {
            // WaitForSeconds counts scaled game time, and the coroutine ends early if this
            // component is destroyed or its GameObject is deactivated.
            yield return new WaitForSeconds( 3f );
            if ( action != null ) {
                action.Invoke();
            }
        }

        public override void OnPause() { }

        public override void OnResume() { }

        public override void SetOnline() {
            NativeCallLog( "SDK is online." );
        }

        public override void SetOffline() {
            NativeCallLog( "SDK is offline." );
        }

        public override void ClearData() {
            NativeCallLog( "ClearData is called." );
        }
    }
}
