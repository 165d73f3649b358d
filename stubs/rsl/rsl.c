/*
 * Stand-in for rsl.dll, the licence-key validator that Create 3D Photo Viewer asks.
 * Every key is invalid (ValidateKey's code 0) and nothing is ever activated.
 */

enum { KEY_INVALID = 0 };

int ValidateKey(const char *keyText, int productId, const char *vectorLocation, const char *activateUrl,
                int trialType, int trialExpiration, int featureByte)
{
    (void)keyText; (void)productId; (void)vectorLocation; (void)activateUrl;
    (void)trialType; (void)trialExpiration; (void)featureByte;
    return KEY_INVALID;
}

int CheckActivation(const char *vectorLocation, const char *activateUrl, int markUse)
{
    (void)vectorLocation; (void)activateUrl; (void)markUse;
    return 0;
}
