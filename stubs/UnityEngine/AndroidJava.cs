// Stand-in for Unity's Java bridge: a class is found by its Java name among the assemblies beside the
// program, as the classes packed with the game are, and its methods are called by name.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine {
    public class AndroidJavaObject {
        readonly Type type;
        readonly object instance;

        internal AndroidJavaObject( Type type, object instance ) {
            this.type = type;
            this.instance = instance;
        }

        public void Call( string methodName, params object[] args ) {
            Invoke( methodName, args );
        }

        public T Call<T>( string methodName, params object[] args ) {
            return Returned<T>( Invoke( methodName, args ) );
        }

        protected object Invoke( string methodName, object[] args ) {
            // This stub picks the method by its name alone and ignores the argument types, unlike
            // Unity, which matches the Java signature to the arguments.
            return type.GetMethod( methodName ).Invoke( instance, args );
        }

        protected static T Returned<T>( object result ) {
            if ( typeof( T ) == typeof( AndroidJavaObject ) ) {
                return (T)(object)new AndroidJavaObject( result.GetType(), result );
            }
            return (T)result;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass( string className ) : base( FindClass( className ), null ) { }

        public T CallStatic<T>( string methodName, params object[] args ) {
            return Returned<T>( Invoke( methodName, args ) );
        }

        static Type FindClass( string className ) {
            foreach ( var file in Directory.GetFiles( AppContext.BaseDirectory, "*.dll" ) ) {
                var type = Assembly.LoadFrom( file ).GetType( className );
                if ( type != null ) {
                    return type;
                }
            }
            // Unity throws AndroidJavaException here instead.
            throw new TypeLoadException( "ClassNotFoundException: " + className );
        }
    }
}
