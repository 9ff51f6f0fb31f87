/*
 * Static store shared across the process. The static constructor fixes two paths once.
 * ConfigDecryptor writes the database server and name, and ConexaoNqgSql reads them when building
 * its connection string. IntegracaoService sets the stop flag in OnStart and OnStop, and its
 * worker reads it after the version check. The server and name read as null until their setters
 * run.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Localization;

namespace PathConfig
{
    internal class AppPaths
    {
        public static readonly string programFilesPath;

        public static readonly string configFilePath;

        private static string databaseServer;

        private static string databaseName;

        /// <summary>
        /// Cleared in OnStart and set in OnStop. The worker copies it into its own stopping field
        /// after a version check succeeds.
        /// </summary>
        private static bool stopRequested;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static AppPaths()
        {
            // Built under the 32-bit Program Files folder.
            programFilesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), StringTable.Get(2926));
            // Resolved against the folder of the running executable through the Windows Forms
            // Application.StartupPath.
            configFilePath = Path.Combine(Application.StartupPath, StringTable.Get(2960));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDatabaseServer()
        {
            return databaseServer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDatabaseServer(string value)
        {
            databaseServer = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDatabaseName()
        {
            return databaseName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDatabaseName(string value)
        {
            databaseName = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsStopRequested()
        {
            return stopRequested;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStopRequested(bool value)
        {
            stopRequested = value;
        }
    }
}
