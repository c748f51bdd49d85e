using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Security;


namespace Fenmetia.XDIF
{
    [RunInstaller(true)]
    public class Installer : global::System.Configuration.Install.Installer
    {

        public Installer() : base()
        {
        }

        /// <summary>
        /// Install the required Registry keys to use the Insight XLA/XLL files.
        /// </summary>
        /// <param name="stateSaver"></param>
        /// <remarks></remarks>
        public override void Install(IDictionary stateSaver)
        {
            try
            {
                // Registration failures are logged and swallowed so the setup still completes.
                // base.Install runs either way.
                Registration.RegisterAddIn();
            }
            catch (Exception ex)
            {

                {
                    LogError(ex);
                }
            }

            base.Install(stateSaver);
        }


        /// <summary>
        /// Remove the associations to use a ClientWrapper, by this assembly, for Xla's.
        /// </summary>
        /// <param name="savedState"></param>
        /// <remarks></remarks>
        public override void Uninstall(IDictionary savedState)
        {
            try
            {
                Registration.UnRegisterAddIn();
            }
            catch (Exception ex)
            {

                {
                    LogError(ex);
                }
            }

            // This call sits outside the try, so a failure here stops the uninstall, unlike the
            // unregister step above.
            VisualisationAddinManager.RemoveAddin();

            base.Uninstall(savedState);
        }

        /// <summary>
        /// Log the an error
        /// </summary>
        /// <param name="ex"></param>
        /// <remarks></remarks>
        private void LogError(Exception ex)
        {
            var msg = string.Format("Failed to register AddIn - {0}", ex.Message);

            // The message goes to the installer's log (where the host gives a Context; Mono's installutil
            // gives none) as well as to trace listeners.
            if (Context != null)
            {
                Context.LogMessage(msg);
            }
            Trace.WriteLine(msg);
        }

    }

}
