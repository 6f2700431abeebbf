/* Stand-in for the Peak analytics SDK's native iOS library: the C functions that IOSAnalyticsProxy
   declares. Each prints its call; the ids are made once; the advertising id answers through
   UnitySendMessage, which the Unity stand-in hands over as an iOS player links it in. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

typedef void ( *SendMessage )( const char *gameObjectName, const char *methodName, const char *message );

static SendMessage UnitySendMessage;

void setUnitySendMessage( SendMessage callback ) {
    UnitySendMessage = callback;
}

static const char *text( const char *s ) {
    return s ? s : "null";
}

static void say( const char *format, ... ) {
    va_list args;
    va_start( args, format );
    vprintf( format, args );
    va_end( args );
    putchar( '\n' );
    fflush( stdout );
}

static const char *makeId( char *id, size_t size, const char *kind ) {
    if ( !*id ) {
        snprintf( id, size, "%s-%lx-%x", kind, (unsigned long)time( NULL ), (unsigned)getpid() );
    }
    return id;
}

void startPeakAPISession( const char *apiKey, int mode ) {
    say( "startPeakAPISession %s %d", text( apiKey ), mode );
}

void stopSession( void ) {
    say( "stopSession" );
}

void sendEvent( const char *n, const char *l, const char *v, const char *st1, const char *st2, const char *st3, const char *data ) {
    say( "sendEvent %s %s %s %s %s %s %s", text( n ), text( l ), text( v ), text( st1 ), text( st2 ), text( st3 ), text( data ) );
}

void sendDeviceInfo( const char *data ) {
    say( "sendDeviceInfo %s", text( data ) );
}

/* The runtime frees what these two return. */
char *getAnalyticsUserId( void ) {
    static char id[64];
    say( "getAnalyticsUserId" );
    return strdup( makeId( id, sizeof id, "user" ) );
}

char *getDeviceId( void ) {
    static char id[64];
    say( "getDeviceId" );
    return strdup( makeId( id, sizeof id, "device" ) );
}

void requestAdvertisingId( const char *gameObjectName ) {
    static char id[64];
    say( "requestAdvertisingId %s", text( gameObjectName ) );
    UnitySendMessage( gameObjectName, "NativeCallAdvertisingIdReceived", makeId( id, sizeof id, "ad" ) );
}

void setApplicationUserId( long long userId ) {
    say( "setApplicationUserId %lld", userId );
}

void resetApplicationUserId( void ) {
    say( "resetApplicationUserId" );
}

void setOnline( void ) {
    say( "setOnline" );
}

void setOffline( void ) {
    say( "setOffline" );
}

void clearData( void ) {
    say( "clearData" );
}
