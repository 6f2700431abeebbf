/*
 * Exposes one process-wide analytics entry point that forwards each call to a platform-specific
 * proxy component. The first read of Instance runs the constructor. The constructor creates a
 * persistent GameObject, attaches an iOS, Android or editor/desktop proxy chosen from
 * Application.platform, and subscribes to the proxy's log and advertising-id events. Those events
 * are re-raised through the facade's own OnLog and OnAdvertisingIdReceived, so callers subscribe
 * here rather than on the proxy.
 */
using System;
using UnityEngine;

namespace net.fendenor.analytics {
    public enum PeakAnalyticsMode {
        Production
        , Test
    }
    
    public class AnalyticsFacade {
        /// <summary>
        /// Market codes passed to SetMarketType; GOOGLE_PLAY is also the proxy's market before any
        /// such call.
        /// </summary>
        public const String GOOGLE_PLAY = "1";
        public const String AMAZON = "4";

        /// <summary>
        /// Numbers the proxy holder GameObjects, so the first one created is named
        /// AnalyticsProxy-1.
        /// </summary>
        private static int counter;

        public event AdvertisingIdReceivedCallback OnAdvertisingIdReceived;
        public event LogCallback OnLog;

        public static readonly String Version = "130";

        #region Singleton Implementation

        static AnalyticsFacade instance;

        public static AnalyticsFacade Instance {
            get {
                // Builds the facade lazily on first read. If the constructor throws for an
                // unsupported platform, the exception leaves this getter, the field stays null,
                // and the next read tries again.
                return instance ?? ( instance = new AnalyticsFacade() );
            }
        }

        AnalyticsFacade() {
            Log( "Analytics initialization started. Version:" + Version );
            // The proxy must exist before the two subscriptions below, which chain its log and
            // advertising-id events into this facade's own events.
            CreatePlatformSpecificProxy();
            proxy.OnLog += Log;
            proxy.OnAdvertisingIdReceived += AdvertisingIdReceived;
        }

        #endregion

        AnalyticsProxy proxy;

        void CreatePlatformSpecificProxy() {
            counter++;
            var holder = new GameObject();
            holder.name = "AnalyticsProxy-" + counter;
            // Keeps the holder and its proxy alive across scene loads, so the proxy's pause and
            // quit callbacks keep firing.
            GameObject.DontDestroyOnLoad( holder );

            if ( Application.platform == RuntimePlatform.IPhonePlayer ) {
                Log( "Creating Proxy for platform 'IOS'" );
                proxy = holder.AddComponent<IOSAnalyticsProxy>();
            } else if ( Application.platform == RuntimePlatform.Android ) {
                Log( "Creating Proxy for platform 'Android'" );
                var androidProxy = holder.AddComponent<AndroidAnalyticsProxy>();
                // The Android proxy needs this call before any other use, since SetMaster creates
                // the Java object that all its other methods call.
                androidProxy.SetMaster( holder );
                proxy = androidProxy;
            } else if ( Application.platform == RuntimePlatform.OSXEditor
                        || Application.platform == RuntimePlatform.WindowsEditor
                        || Application.platform == RuntimePlatform.OSXPlayer
                        || Application.platform == RuntimePlatform.WindowsPlayer ) {
                Log( "Creating Proxy for platform 'Editor'" );
                proxy = holder.AddComponent<EditorAnalyticsProxy>();
            } else {
                throw new Exception( "Unsupported analytics system." );
            }
        }

        public void SetMarketType( String market ) {
            proxy.SetMarketType( market );
        }


        void Log(string message) {
            if ( OnLog != null ) {
                OnLog( message );
            }
        }

        void AdvertisingIdReceived(string adId) {
            if ( OnAdvertisingIdReceived != null ) {
                OnAdvertisingIdReceived( adId );
            }
        }
        
        public void StartPeakAPISession(string apiKey, PeakAnalyticsMode mode) {
            proxy.StartPeakAPISession(apiKey, mode);
        }

        public void StopSession() {
            proxy.StopSession();
        }

        public void SendEvent( String n, int? l = null, int? v = null, String st1 = null, String st2 = null, String st3 = null, String data = null ) {
            proxy.SendEvent(n, l, v, st1, st2, st3, data);
        }

        public void SendDeviceInfo( String data = null ) {
            proxy.SendDeviceInfo( data );
        }

        public String GetAnalyticsUserId() {
            return proxy.GetAnalyticsUserId();
        }

        public void SetApplicationUserId( long userId ) {
            proxy.SetApplicationUserId( userId );
        }

        public void ResetApplicationUserId() {
            proxy.ResetApplicationUserId();
        }

        public void SetOnline() {
            proxy.SetOnline();
        }

        public void SetOffline() {
            proxy.SetOffline();
        }

        public void ClearData() {
            proxy.ClearData();
        }
		

		public void RequestAdvertisingId() {
            proxy.RequestAdvertisingId();
        }

        public String GetDeviceId() {
            return proxy.GetDeviceId();
        }

    }
}
