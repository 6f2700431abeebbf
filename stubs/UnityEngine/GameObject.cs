// Stand-in for Unity's GameObject, MonoBehaviour and WaitForSeconds: objects found by name, methods
// reached by name as the engine reaches them, and coroutines run off the caller's thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
    public class GameObject {
        static readonly List<GameObject> all = new List<GameObject>();

        readonly List<MonoBehaviour> components = new List<MonoBehaviour>();

        public string name;

        public GameObject() {
            lock ( all ) {
                all.Add( this );
            }
        }

        public static GameObject Find( string name ) {
            lock ( all ) {
                return all.Find( o => o.name == name );
            }
        }

        // There are no scenes to leave, so there is nothing to keep.
        public static void DontDestroyOnLoad( GameObject target ) { }

        public T AddComponent<T>() where T : MonoBehaviour, new() {
            var component = new T();
            component.gameObject = this;
            components.Add( component );
            return component;
        }

        /// <summary>
        /// In this stub a method name that no component declares is dropped silently, whereas Unity
        /// by default logs an error that the message has no receiver.
        /// </summary>
        public void SendMessage( string methodName, object value = null ) {
            foreach ( var component in components ) {
                for ( var type = component.GetType(); type != null; type = type.BaseType ) {
                    var method = type.GetMethod( methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
                    if ( method != null ) {
                        method.Invoke( component, method.GetParameters().Length == 0 ? null : new[] { value } );
                        break;
                    }
                }
            }
        }
    }

    public class MonoBehaviour {
        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// This stub returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine.
        /// </summary>
        public void StartCoroutine( IEnumerator routine ) {
            Task.Run( () => {
                while ( routine.MoveNext() ) {
                    var wait = routine.Current as WaitForSeconds;
                    if ( wait != null ) {
                        Thread.Sleep( TimeSpan.FromSeconds( wait.seconds ) );
                    }
                }
            } );
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds( float seconds ) {
            this.seconds = seconds;
        }
    }
}
