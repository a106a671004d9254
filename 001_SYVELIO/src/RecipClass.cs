/*
 * Internal enum numbering four recipient roles from 0 to 3.
 */
namespace SYVELIO
{
    internal enum RecipClass : int
    {
        MAPI_ORIG = 0,
        MAPI_TO = 1,
        MAPI_CC = 2,
        MAPI_BCC = 3,
    }
}
