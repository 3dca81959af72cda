/*
 * Provides Run, an empty hook that other classes' constructors call before their own work.
 */
namespace ModuleSetup
{
    using System.Runtime.CompilerServices;

    internal class Initializer
    {
        private static bool m_bInitialized;

        internal static void Run()
        {
        }

        public Initializer()
        {
        }
    }
}
