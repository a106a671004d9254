/*
 * Declares two integer enums: in ASSOCF every member above zero is a single bit, so members can be
 * combined with bitwise OR, while ASSOCSTR numbers its members one after another from 1 to 24.
 */
namespace SYVELIO
{
    public enum ASSOCF : int
    {
        /// <summary>
        /// Zero, meaning no flag is set.
        /// </summary>
        ASSOCF_NONE = 0,
        ASSOCF_INIT_NOREMAPCLSID = 1,
        ASSOCF_INIT_BYEXENAME = 2,
        /// <summary>
        /// Shares the value 2 with ASSOCF_INIT_BYEXENAME, so both names set the same bit and cannot
        /// be told apart once combined.
        /// </summary>
        ASSOCF_OPEN_BYEXENAME = 2,
        ASSOCF_INIT_DEFAULTTOSTAR = 4,
        ASSOCF_INIT_DEFAULTTOFOLDER = 8,
        ASSOCF_NOUSERSETTINGS = 16,
        ASSOCF_NOTRUNCATE = 32,
        ASSOCF_VERIFY = 64,
        ASSOCF_REMAPRUNDLL = 128,
        ASSOCF_NOFIXUPS = 256,
        ASSOCF_IGNOREBASECLASS = 512,
        ASSOCF_INIT_IGNOREUNKNOWN = 1024,
        ASSOCF_INIT_FIXED_PROGID = 2048,
        ASSOCF_IS_PROTOCOL = 4096,
        ASSOCF_INIT_FOR_FILE = 8192,
    }

    public enum ASSOCSTR : int
    {
        ASSOCSTR_COMMAND = 1,
        ASSOCSTR_EXECUTABLE = 2,
        ASSOCSTR_FRIENDLYDOCNAME = 3,
        ASSOCSTR_FRIENDLYAPPNAME = 4,
        ASSOCSTR_NOOPEN = 5,
        ASSOCSTR_SHELLNEWVALUE = 6,
        ASSOCSTR_DDECOMMAND = 7,
        ASSOCSTR_DDEIFEXEC = 8,
        ASSOCSTR_DDEAPPLICATION = 9,
        ASSOCSTR_DDETOPIC = 10,
        ASSOCSTR_INFOTIP = 11,
        ASSOCSTR_QUICKTIP = 12,
        ASSOCSTR_TILEINFO = 13,
        ASSOCSTR_CONTENTTYPE = 14,
        ASSOCSTR_DEFAULTICON = 15,
        ASSOCSTR_SHELLEXTENSION = 16,
        ASSOCSTR_DROPTARGET = 17,
        ASSOCSTR_DELEGATEEXECUTE = 18,
        ASSOCSTR_SUPPORTED_URI_PROTOCOLS = 19,
        ASSOCSTR_PROGID = 20,
        ASSOCSTR_APPID = 21,
        ASSOCSTR_APPPUBLISHER = 22,
        ASSOCSTR_APPICONREFERENCE = 23,
        /// <summary>
        /// One past ASSOCSTR_APPICONREFERENCE (23), the highest other member.
        /// </summary>
        ASSOCSTR_MAX = 24,
    }
}
