/*
 * Implements the proxy on Android by forwarding each call through JNI to a Java object obtained
 * from a factory class, converting C# values into what the Java methods take. SetMaster has to run
 * before any other method, because until then the Java object reference is null.
 */
using System;
using UnityEngine;

namespace net.fendenor.analytics {
    class AndroidAnalyticsProxy : AnalyticsProxy {
        AndroidJavaObject javaObject;

        public void SetMaster( GameObject owner ) {
            AndroidJavaClass factoryClass = new AndroidJavaClass( "net.fendenor.analytics.PeakAnalyticsFactory" );
            // The holder GameObject's name is handed to the Java factory, which returns the
            // instance that every later Call targets.
            javaObject = factoryClass.CallStatic<AndroidJavaObject>( "getAnalyticsInstance", owner.name );
        }

        public override void StartPeakAPISession( string apiKey, PeakAnalyticsMode mode ) {
            // The enum is sent as the string production or test rather than as its number.
            javaObject.Call( "startPeakAPI", apiKey, mode == PeakAnalyticsMode.Production ? "production" : "test" );
        }

        public override void StopSession() {
            javaObject.Call( "stop" );
        }

        public override void SendEvent( string n, int? l = null, int? v = null, string st1 = null, string st2 = null, string st3 = null, string data = null ) {
            // Nullable ints become strings or null, so level 5 is sent as "5" and an omitted level
            // as null.
            String level = l == null ? null : l.ToString();
            String value = v == null ? null : v.ToString();
            javaObject.Call( "sendEvent", n, level, value, st1, st2, st3, data );
        }

        public override void SendDeviceInfo( string data = null ) {
            javaObject.Call( "sendDeviceInfo", data );
        }

        public override string GetAnalyticsUserId() {
            return javaObject.Call<string>( "getAnalyticsUserId" );
        }

        public override void SetApplicationUserId( long userId ) {
            javaObject.Call( "setUserId", userId );
        }

        public override void ResetApplicationUserId() {
            javaObject.Call( "resetUserId" );
        }

        public override void SetOnline() {
            javaObject.Call( "setOnline" );
        }

        public override void SetOffline() {
            javaObject.Call( "setOffline" );
        }

        public override void ClearData() {
            javaObject.Call( "clearData" );
        }

        public override void RequestAdvertisingId() {
            // Sends the current market code, which is GOOGLE_PLAY unless SetMarketType changed it.
            javaObject.Call( "getAdvertisingIdAsync", MarketType );
        }

        public override string GetDeviceId() {
            return javaObject.Call<string>( "getDeviceId" );
        }

        public override void OnPause() {
            javaObject.Call( "onPause" );
        }

        public override void OnResume() {
            javaObject.Call( "onResume" );
        }
    }
}
