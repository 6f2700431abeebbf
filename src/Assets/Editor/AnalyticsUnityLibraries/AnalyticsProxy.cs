/*
 * Defines the base MonoBehaviour that every platform proxy derives from. Subclasses implement the
 * session, event, identity and connectivity calls. The base turns Unity's pause and quit messages
 * into OnPause/OnResume and StopSession, and re-raises log and advertising-id notifications as C#
 * events. It also holds the market code that subclasses may read.
 */
using System;
using UnityEngine;

namespace net.fendenor.analytics {
    public delegate void AdvertisingIdReceivedCallback( string adId );

    public delegate void LogCallback( string logMessage );

    abstract class AnalyticsProxy : MonoBehaviour {
        protected String MarketType = AnalyticsFacade.GOOGLE_PLAY;

        public event AdvertisingIdReceivedCallback OnAdvertisingIdReceived;
        public event LogCallback OnLog;

        /// <summary>
        /// Raises OnAdvertisingIdReceived when a subclass reports an id; if nothing is subscribed,
        /// the id is dropped.
        /// </summary>
        public void NativeCallAdvertisingIdReceived( string adId ) {
            if ( OnAdvertisingIdReceived != null ) {
                OnAdvertisingIdReceived( adId );
            }
        }

        public void NativeCallLog( string message ) {
            if ( OnLog != null ) {
                OnLog( message );
            }
        }

        #region Platform Specific Implementations

        //Session
        public abstract void StartPeakAPISession(string apiKey, PeakAnalyticsMode mode);
        public abstract void StopSession();
        /// <summary>
        /// These 0 defaults apply only to callers holding an AnalyticsProxy reference; the facade
        /// passes every argument, so its nulls reach the overrides.
        /// </summary>
        public abstract void SendEvent( String n, int? l = 0, int? v = 0, String st1 = null, String st2 = null, String st3 = null, String data = null );
        public abstract void SendDeviceInfo( String data = null );
        public abstract String GetAnalyticsUserId();
        public abstract void SetApplicationUserId( long userId );
        public abstract void ResetApplicationUserId();
        public abstract void SetOnline();
        public abstract void SetOffline();
        public abstract void ClearData();
		
		//Helpers
        public abstract void RequestAdvertisingId();
        public abstract String GetDeviceId();
        public abstract void OnPause();
        public abstract void OnResume();

        #endregion

        void OnApplicationPause( bool isPaused ) {
            if ( isPaused ) {
                OnPause();
            } else {
                OnResume();
            }
        }

        void OnApplicationQuit() {
            StopSession();
        }

        public void SetMarketType( String marketType ) {
            MarketType = marketType;
        }
    }
}
