/*
 * Tests ExcelRegistryManager directly against values seeded under Office version keys. Manager
 * picks the single ExcelVersionCollection entry whose OptionsPath starts with the given version
 * between backslashes. The tests cover reuse and renumbering of OPEN slots, removal of
 * DisabledItems entries whose UTF-16 bytes name the product in any case, and a trusted location
 * that is written for one version but not for another.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace Fenmetia.XDIF.Tests
{
    /// <summary>
    /// The registry rules that enabling and disabling rest on, through ExcelRegistryManager.
    /// </summary>
    public class RegistryRulesTests
    {
        private static ExcelRegistryManager Manager(string version)
        {
            // Single throws if no entry matches or if more than one does, so a version absent from
            // the collection fails here. For example, "16.0" matches an OptionsPath that begins
            // with \16.0\.
            return new ExcelRegistryManager(new ExcelVersionCollection().Single(v => v.OptionsPath.StartsWith(@"\" + version + @"\")));
        }

        [Fact]
        public void Adding_reuses_the_slot_of_the_same_path_and_removing_moves_later_slots_up()
        {
            if (Home.RunInChild()) return;
            using (RegistryKey options = Home.Office("16.0", "Options"))
            {
                options.SetValue("OPEN", "\"/a/A.xla\"");
                options.SetValue("OPEN1", "\"/old/Solution 7.xla\"");
                options.SetValue("OPEN2", "\"/b/B.xla\"");
            }
            ExcelRegistryManager manager = Manager("16.0");

            // B.xla is already in OPEN2, so this first call adds nothing; C.xla then takes the
            // next slot, giving the four values asserted below.
            manager.AddAddIn("/b/B.xla");
            manager.AddAddIn("/c/C.xla");
            Assert.Equal(new[] { "\"/a/A.xla\"", "\"/old/Solution 7.xla\"", "\"/b/B.xla\"", "\"/c/C.xla\"" }, Home.OpenValues("16.0"));

            // Matching uses the file name alone: "Solution 7.xla" removes the OPEN1 value whose
            // path is /old/Solution 7.xla.
            manager.DeleteAddIns(new[] { "Solution 7.xla" });
            using (RegistryKey options = Home.Office("16.0", "Options"))
            {
                // Exactly three names remain after the deletion, so the slots that followed the
                // removed one were renumbered down by one.
                Assert.Equal(new[] { "OPEN", "OPEN1", "OPEN2" }, options.GetValueNames().OrderBy(n => n).ToArray());
            }
            Assert.Equal(new[] { "\"/a/A.xla\"", "\"/b/B.xla\"", "\"/c/C.xla\"" }, Home.OpenValues("16.0"));
        }

        [Fact]
        public void Every_disabled_item_naming_the_product_in_any_case_is_removed_and_others_stay()
        {
            if (Home.RunInChild()) return;
            // Only the Options key is created here; no values are written into it.
            Home.Office("16.0", "Options").Close();
            using (RegistryKey disabled = Home.Office("16.0", @"Resiliency\DisabledItems"))
            {
                disabled.SetValue("a", Encoding.Unicode.GetBytes("/opt/Insight/Solution 7.xla"));
                // Entry b spells INSIGHT in upper case, so the match must ignore case.
                disabled.SetValue("b", Encoding.Unicode.GetBytes("/opt/INSIGHT/Insight.xla"));
                disabled.SetValue("c", Encoding.Unicode.GetBytes("/opt/Other/Other.xla"));
                // Entry d holds a string rather than bytes; it stays after removal, as does c,
                // which names another product.
                disabled.SetValue("d", "Insight");
            }
            ExcelRegistryManager manager = Manager("16.0");
            Assert.True(manager.IsAddinDisabled("Insight"));

            manager.RemoveFromDisabledAddins("Insight");

            Assert.False(manager.IsAddinDisabled("Insight"));
            using (RegistryKey disabled = Home.Office("16.0", @"Resiliency\DisabledItems"))
            {
                Assert.Equal(new[] { "c", "d" }, disabled.GetValueNames().OrderBy(n => n).ToArray());
            }
        }

        [Fact]
        public void Adding_writes_a_trusted_location_for_the_addin_folder_where_the_version_has_one()
        {
            if (Home.RunInChild()) return;
            Home.Office("16.0", "Options").Close();
            Home.Office("16.0", @"Security\Trusted Locations").Close();
            Home.Office("11.0", "Options").Close();
            Home.Office("11.0", @"Security\Trusted Locations").Close();

            // The same path is added for both versions, but only 16.0 is expected to gain a
            // Trusted Locations subkey named Insight, whose Path is the folder without the file
            // name.
            Manager("16.0").AddAddIn("/opt/app/Solution 7.xla");
            Manager("11.0").AddAddIn("/opt/app/Solution 7.xla");

            using (RegistryKey location = Home.Office("16.0", @"Security\Trusted Locations\Insight"))
            {
                Assert.Equal("/opt/app", location.GetValue("Path"));
                Assert.Equal("Insight", location.GetValue("Description"));
            }
            using (RegistryKey locations = Home.Office("11.0", @"Security\Trusted Locations"))
            {
                // Version 11.0 has a Trusted Locations key, yet no subkey was created under it.
                Assert.Empty(locations.GetSubKeyNames());
            }
        }
    }
}
