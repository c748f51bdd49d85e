/*
 * Picks between command-line registration and the interactive manager form. The raw command line
 * is upper-cased and searched for switches: /ENABLE registers the add-in and /DISABLE unregisters
 * it, with or without /S. With no matching switch, the ManageAddin dialog opens. Unlike the form's
 * buttons, the command-line paths do not check for a running Excel instance.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;



///<summary>
///Provides startup code for the AddIn Manager.
///</summary>


namespace Fenmetia.XDIF
{
    public class Startup
    {
        // You must have a Shared main that calls the SetProcessDPIAware API to make the application DPI-Aware
        [DllImport("user32.dll")]
        private static extern bool SetProcessDPIAware();


        /// <summary>
        /// WinForms dialogs need a single-threaded apartment.
        /// </summary>
        [STAThread()]
        public static void Main(string[] CmdArgs)
        {
            // Code below must be included to disable DPI scaling in Windows 7.
            if (Environment.OSVersion.Version.Major >= 6 && Environment.OSVersion.Platform == PlatformID.Win32NT)
                SetProcessDPIAware();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // InStr is 1-based and returns 0 when the text is absent, so a result above zero means
            // the switch appears anywhere in the command line.
            if (Strings.InStr(Interaction.Command().ToUpper(), "/S", Microsoft.VisualBasic.CompareMethod.Binary) > 0)
            {
                // /ENABLE is tested before /DISABLE, so a command line holding both switches
                // registers the add-in.
                if (Strings.InStr(Interaction.Command().ToUpper(), "/ENABLE", Microsoft.VisualBasic.CompareMethod.Binary) > 0)
                {
                    Registration.RegisterAddIn();
                }
                else if (Strings.InStr(Interaction.Command().ToUpper(), "/DISABLE", Microsoft.VisualBasic.CompareMethod.Binary) > 0)
                {
                    Registration.UnRegisterAddIn();
                }
            }
            else if (Strings.InStr(Interaction.Command().ToUpper(), "/ENABLE", Microsoft.VisualBasic.CompareMethod.Binary) > 0)
            {
                Registration.RegisterAddIn();
            }
            else if (Strings.InStr(Interaction.Command().ToUpper(), "/DISABLE", Microsoft.VisualBasic.CompareMethod.Binary) > 0)
            {
                Registration.UnRegisterAddIn();
            }
            else
            {
                // An empty command line also ends up here.
                var form = new ManageAddin();
                form.ShowDialog();
            }
        }
    }
}
