/*
 * String constants naming the XML child elements that hold a link's type and target.
 */
namespace EldeVel.DocumentLoadSave
{
    internal static class AbstractLinkConsts
    {
        public const string LinkObject = "LinkObject";
        public const string LinkType = "LinkType";
    }
}
