/*
 * Stand-in for HomePermits.dll, the native licence library that HomePermitsManaged wraps.
 * It always refuses: no permission to launch or to use a codec, no key, suite key, certificate
 * GUID or certificate value, no feature found, never registered; every other call reports
 * failure. Strings are UTF-16 (the managed side's char*).
 */
#include <stdbool.h>
#include <stdint.h>
#include <stddef.h>

typedef uint16_t wchar16;

/* emHomePermitsReturnCode, emFeatureEnabledState, emUpdatesReturnCode, emLS_ReturnCode values. */
enum { eNoPrivilege = 5 };
enum { eFeatureNotFound = 0xFFFFFFFFu };
enum { SC_Error = 1 };
enum { eUpdate_Error_Update = 4 };
enum { LS_UnknownFailure = 2 };
enum { FAILED = -1 };

int ProcessCertificates(void) { return FAILED; }
int ReProcessCertificates(void) { return FAILED; }
int ProcessCertificatesInFolder(const wchar16 *path) { (void)path; return FAILED; }
void UsePermissionCache(bool cacheOn) { (void)cacheOn; }
int DispatchFactoryInstall(void) { return FAILED; }
int DispatchFactoryInstallInFolder(const wchar16 *path) { (void)path; return FAILED; }
int ApplicationHasCodecPermission(int codec) { (void)codec; return eNoPrivilege; }

int WriteValletraCookieValue(const wchar16 *name, const wchar16 *value)
{
    (void)name; (void)value;
    return SC_Error;
}

int WriteCookieValue(const wchar16 *domain, const wchar16 *cookie, const wchar16 *name, const wchar16 *value)
{
    (void)domain; (void)cookie; (void)name; (void)value;
    return SC_Error;
}

int PermissionToLaunch(const wchar16 *component, bool showUI, void *hWnd, void **key, bool checkForUpdates)
{
    (void)component; (void)showUI; (void)hWnd; (void)checkForUpdates;
    *key = NULL;
    return eNoPrivilege;
}

bool GetCDKey(const wchar16 *component, void **key)
{
    (void)component;
    *key = NULL;
    return false;
}

bool GetSuiteGUIDAndSuiteCDKey(const wchar16 *component, wchar16 *guid, int guidLength, wchar16 *key, int keyLength)
{
    (void)component; (void)guidLength; (void)keyLength;
    guid[0] = 0;
    key[0] = 0;
    return false;
}

int GetLocalGUIDs(wchar16 *guids, int length)
{
    (void)length;
    guids[0] = 0;
    return 0;
}

int GetValue(const wchar16 *guid, const wchar16 *name, wchar16 *value, int length)
{
    (void)guid; (void)name; (void)length;
    value[0] = 0;
    return 0;
}

uint32_t IsFeatureEnabled(const wchar16 *feature) { (void)feature; return eFeatureNotFound; }
bool IsRegistered(const wchar16 *component) { (void)component; return false; }

int DoRegister(const wchar16 *component, const wchar16 *language, void *hWnd, bool force)
{
    (void)component; (void)language; (void)hWnd; (void)force;
    return FAILED;
}

uint32_t InvokeUpdate(const wchar16 *component, const wchar16 *language, bool runInBackground)
{
    (void)component; (void)language; (void)runInBackground;
    return eUpdate_Error_Update;
}

uint32_t GetUserLanguage(const wchar16 *supportedLanguages, uint16_t *langId)
{
    (void)supportedLanguages; (void)langId;
    return LS_UnknownFailure;
}
