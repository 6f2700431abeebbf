// Stand-in for the Peak analytics SDK's Java side: the factory and the instance that Unity's Java
// bridge reaches. Each call is reported to the game object named at the start, as the SDK's own log.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace net.fendenor.analytics {
    public class PeakAnalyticsFactory {
        public static PeakAnalytics getAnalyticsInstance( string gameObjectName ) {
            return new PeakAnalytics( gameObjectName );
        }
    }

    public class PeakAnalytics {
        static readonly string analyticsUserId = Guid.NewGuid().ToString();
        static readonly string deviceId = Guid.NewGuid().ToString();
        static readonly string advertisingId = Guid.NewGuid().ToString();

        readonly string gameObjectName;

        public PeakAnalytics( string gameObjectName ) {
            this.gameObjectName = gameObjectName;
        }

        void Report( string method, params object[] args ) {
            var text = method;
            foreach ( var arg in args ) {
                text += " " + ( arg ?? "null" );
            }
            GameObject.Find( gameObjectName ).SendMessage( "NativeCallLog", text );
        }

        public void startPeakAPI( string apiKey, string mode ) {
            Report( "startPeakAPI", apiKey, mode );
        }

        public void stop() {
            Report( "stop" );
        }

        public void sendEvent( string n, string l, string v, string st1, string st2, string st3, string data ) {
            Report( "sendEvent", n, l, v, st1, st2, st3, data );
        }

        public void sendDeviceInfo( string data ) {
            Report( "sendDeviceInfo", data );
        }

        public string getAnalyticsUserId() {
            Report( "getAnalyticsUserId" );
            return analyticsUserId;
        }

        public void setUserId( long userId ) {
            Report( "setUserId", userId );
        }

        public void resetUserId() {
            Report( "resetUserId" );
        }

        public void setOnline() {
            Report( "setOnline" );
        }

        public void setOffline() {
            Report( "setOffline" );
        }

        public void clearData() {
            Report( "clearData" );
        }

        public void getAdvertisingIdAsync( string market ) {
            Report( "getAdvertisingIdAsync", market );
            Task.Run( () => GameObject.Find( gameObjectName ).SendMessage( "NativeCallAdvertisingIdReceived", advertisingId ) );
        }

        public string getDeviceId() {
            Report( "getDeviceId" );
            return deviceId;
        }

        public void onPause() {
            Report( "onPause" );
        }

        public void onResume() {
            Report( "onResume" );
        }
    }
}
