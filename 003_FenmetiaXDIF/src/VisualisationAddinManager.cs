/*
 * Writes and removes the per-user registry entries that let Excel load the Insight.Visualisation
 * VSTO add-in from the install folder: one under the Excel Addins key naming the manifest, and one
 * VSTO inclusion entry holding a public key and the manifest URL. RegisterAddin deletes both
 * entries before creating them, so running it twice leaves a single copy; RemoveAddin only
 * deletes. All keys sit under HKEY_CURRENT_USER, so only the running user is affected. Both
 * entries share manifestPath.
 */
using Microsoft.Win32;
using Fenmetia.Insight.Configuration;
using System;
using System.Security;
using Microsoft.VisualBasic;

namespace Fenmetia.XDIF
{
    public class VisualisationAddinManager
    {
        private const string inclusionSubKey = @"7465871b-2e39-448a-81bb-c40f46ac1995";
        private const string VSTOROOT = @"Software\Microsoft\VSTO\Security\Inclusion";
        private const string ADDINSROOT = @"Software\Microsoft\Office\Excel\Addins";
        private const string addinName = @"Insight.Visualisation";
        private const string manifestName = @"Insight.Visualisation.vsto";
        /// <summary>
        /// Computed once, when the class is first used. The file name is appended directly, so
        /// InstallPath needs a trailing separator: C:\App\ gives C:/App/Insight.Visualisation.vsto.
        /// </summary>
        static string manifestPath = (RegistryManager.InstallPath + @"Insight.Visualisation.vsto").Replace(@"\", "/");

        public static void RegisterAddin()
        {

            DeleteAddinKeys();
            DeleteVSTOInclusionKeys();

            CreateAddinKeys();
            CreateVSTOInclusionKeys();


        }

        public static void RemoveAddin()
        {
            DeleteAddinKeys();
            DeleteVSTOInclusionKeys();
        }

        private static void CreateAddinKeys()
        {

            // open the key assigned to the add-in
            RegistryKey addinRootKey = Registry.CurrentUser.OpenSubKey(ADDINSROOT, true);
            // OpenSubKey returns null when the key is absent, so the root is created here and the
            // Create methods work on a fresh profile.
            if (addinRootKey == null)
            {
                addinRootKey = Registry.CurrentUser.CreateSubKey(ADDINSROOT);
            }

            RegistryKey addinKey = addinRootKey.CreateSubKey(addinName);
            addinKey.SetValue("Description", "Insight Visualisation Objects");
            addinKey.SetValue("FriendlyName", addinName);
            // An int argument is stored as a DWORD value.
            addinKey.SetValue("LoadBehavior", 0);
            addinKey.SetValue("Manifest", manifestPath + "|vstolocal");

            addinKey.Close();
            addinRootKey.Close();
        }

        private static void DeleteAddinKeys()
        {

            // open the key assigned to the add-in
            RegistryKey addinRootKey = Registry.CurrentUser.OpenSubKey(ADDINSROOT, true);
            if ((addinRootKey != null))
            {
                // if the key exists, clear its subkeys to remove the add-in
                RegistryKey addinKey = addinRootKey.OpenSubKey(addinName);
                if ((addinKey != null))
                {
                    // The read-only open only checks that the subkey exists, because
                    // DeleteSubKeyTree with a single argument throws on a missing subkey. The
                    // handle is closed before the tree is deleted.
                    addinKey.Close();
                    addinRootKey.DeleteSubKeyTree(addinName);
                }

                addinRootKey.Close();
            }
        }

        private static void CreateVSTOInclusionKeys()
        {

            const string pk = "<RSAKeyValue><Modulus>0g+/Io+nNxiCDLq0pnyxKc8/KkOtUwtsQy+QYYHWq8Ro4OYHNHrSc3Gn7aqb8dfxgcPUTpKULC77o0qK2t4YgJwv1YVJXawJ6IZQTeCSy46RmrcVO09dEML7dItBOqANDRhfcbjl1UjTR4IFtSp1HiMwHorB/1Dmmum3HNlhP+U=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

            // open the key assigned to the add-in
            RegistryKey inclusionRootKey = Registry.CurrentUser.OpenSubKey(VSTOROOT, true);
            if (inclusionRootKey == null)
            {
                inclusionRootKey = Registry.CurrentUser.CreateSubKey(VSTOROOT);
            }

            RegistryKey inclusionKey = inclusionRootKey.CreateSubKey(inclusionSubKey);
            inclusionKey.SetValue("PublicKey", pk);
            // Uses the forward-slash form of manifestPath to build a file URL.
            inclusionKey.SetValue("Url", "file:///" + manifestPath);

            inclusionKey.Close();
            inclusionRootKey.Close();
        }

        public static void DeleteVSTOInclusionKeys()
        {

            // open the inclusion list
            RegistryKey inclusionRootKey = Registry.CurrentUser.OpenSubKey(VSTOROOT, true);
            // Nothing is removed when the inclusion root is absent, so this method and RemoveAddin
            // do nothing on a profile that never registered.
            if ((inclusionRootKey != null))
            {
                // if the inclusion key exists, clear its subkeys to remove the add-in
                RegistryKey inclusionKey = inclusionRootKey.OpenSubKey(inclusionSubKey);
                if ((inclusionKey != null))
                {
                    inclusionKey.Close();
                    inclusionRootKey.DeleteSubKeyTree(inclusionSubKey);
                }

                inclusionRootKey.Close();
            }
        }
    }
}
