/*
 * Unsigned keys for localized strings: two values plus readable aliases.
 */
namespace EldeVel.Utility
{
    public enum LocaleStringName : uint
    {
        Tpfwmperror = 0,
        Ntitleerror = 1,
        Error = Ntitleerror,
        MediaFileCannotBePlayed = Tpfwmperror,
    }
}
