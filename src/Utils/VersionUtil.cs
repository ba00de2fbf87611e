/*
 * Reads the version of the assembly that holds VersionUtil, as text such as 1.0.0.0.
 */
using System;

namespace VellaLix.Utils.os
{
    public static class VersionUtil
    {
        // This library's assembly version.
        public static String getSoftwareVersion()
        {
            return typeof(VersionUtil).Assembly.GetName().Version.ToString();
        }
    }
}
