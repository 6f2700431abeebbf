// Stand-in for Unity's Application and RuntimePlatform: the platform is set here as a build target
// would set it, and an iOS player hands native code UnitySendMessage.
using System.Runtime.InteropServices;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXEditor
        , OSXPlayer
        , WindowsPlayer
        , WindowsEditor
        , IPhonePlayer
        , Android
        , LinuxEditor
    }

    public static class Application {
        static RuntimePlatform current = RuntimePlatform.WindowsEditor;

        public static RuntimePlatform platform {
            get {
                return current;
            }
            // Unity's Application.platform is read-only; this stub lets it be set.
            set {
                current = value;
                if ( value == RuntimePlatform.IPhonePlayer ) {
                    setUnitySendMessage( sendMessage );
                }
            }
        }

        delegate void SendMessageCallback( string gameObjectName, string methodName, string message );

        static readonly SendMessageCallback sendMessage = UnitySendMessage;

        // The SDK's native library is linked into an iOS player, and calls back through this.
        [DllImport( "__Internal" )]
        static extern void setUnitySendMessage( SendMessageCallback callback );

        static void UnitySendMessage( string gameObjectName, string methodName, string message ) {
            GameObject.Find( gameObjectName ).SendMessage( methodName, message );
        }
    }
}
