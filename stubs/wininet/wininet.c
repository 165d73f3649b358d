/*
 * Stand-in for Windows' connection state in wininet.dll. These machines have no internet: there
 * is a LAN connection only while the environment variable WININET_CONNECTED is "1".
 */
#include <stdlib.h>
#include <string.h>

enum { INTERNET_CONNECTION_LAN = 0x02 };

int InternetGetConnectedState(int *connectionDescription, int reserved)
{
    const char *connected = getenv("WININET_CONNECTED");
    (void)reserved;
    if (connected != NULL && strcmp(connected, "1") == 0)
    {
        *connectionDescription = INTERNET_CONNECTION_LAN;
        return 1;
    }
    *connectionDescription = 0;
    return 0;
}
