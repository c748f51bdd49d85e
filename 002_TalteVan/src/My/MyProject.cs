using System.Reflection;
using Microsoft.VisualBasic.ApplicationServices;

namespace TalteVan.My
{
    /// <summary>The My shortcuts the code uses: the application (its assembly info) and the computer.</summary>
    internal static class MyProject
    {
        private static AddinApplication _application;
        private static MyComputer _computer;

        internal static AddinApplication Application
        {
            get
            {
                if (_application == null)
                {
                    _application = new AddinApplication();
                }
                return _application;
            }
        }

        internal static MyComputer Computer
        {
            get
            {
                if (_computer == null)
                {
                    _computer = new MyComputer();
                }
                return _computer;
            }
        }

        /// <summary>
        /// The add-in runs inside the host's process, so its Info describes this assembly (title,
        /// version, folder with the config and templates), not the host's program.
        /// </summary>
        internal sealed class AddinApplication : MyApplication
        {
            private readonly AssemblyInfo _info = new AssemblyInfo(typeof(MyProject).Assembly);

            public new AssemblyInfo Info
            {
                get { return _info; }
            }
        }
    }
}
