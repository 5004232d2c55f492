/*
 * Stand-in for the maker's document camera link, a device program that can't be had here. It knows
 * no such camera, so a configured camera program is started the ordinary way by the caller.
 */
using System;

namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands
{
    internal static class DocumentCamera
    {
        public static bool IsLorvolinDocumentCamera(string pExeFilePath)
        {
            return false;
        }

        public static void LaunchDocumentCamera(IntPtr pOwnerHandle)
        {
        }
    }
}
