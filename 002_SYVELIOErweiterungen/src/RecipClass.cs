/*
 * Numbers four recipient roles, MAPI_ORIG through MAPI_BCC, as 0 to 3.
 */
namespace SYVELIOErweiterungen
{
    internal enum RecipClass
    {
        MAPI_ORIG = 0,
        MAPI_TO = 1,
        MAPI_CC = 2,
        MAPI_BCC = 3
    }
}
