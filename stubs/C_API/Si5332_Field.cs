// Stand-in for the Si5332 C API's field IDs (C_API.Si5332_Field): the chip's register-field names by which the
// engineering controls (the NVM lock/unlock and part-update buttons, the LOL status panel) name the setting
// they write or show (the member's name is the setting name). Only the members those controls name; their
// values are the API's own and are not known here.
namespace C_API
{
    public enum Si5332_Field
    {
        NVM_LOCK_VALUE_REG,
        LOCKBIT_OVERWRITE_REG,
        HIST_LOL,
        LOL,
    }
}
