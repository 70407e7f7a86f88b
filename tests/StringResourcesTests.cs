/*
 * Opens the assembly's g.resources manifest stream, lists the key of every entry, and checks that
 * the base, en and fr string dictionaries are present as compiled BAML.
 */
using System.Collections;
using System.Linq;
using System.Resources;
using Xunit;

namespace FenroTor.UI.Tests
{
    /// <summary>
    /// SetLanguageDictionary loads the string dictionaries from the assembly's compiled XAML.
    /// </summary>
    public class StringResourcesTests
    {
        [Fact]
        public void CompiledResources_HoldEveryDictionaryThatSetLanguageDictionaryNames()
        {
            var assembly = typeof(CustomBootstrapperApplication).Assembly;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("FenroTor.UI.g.resources")))
            {
                var names = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToList();

                // WPF stores these keys as lowercase paths, so the expected names are written in
                // lowercase whatever the case of the source file names.
                Assert.Contains("resources/stringresources.baml", names);
                Assert.Contains("resources/stringresources.en.baml", names);
                Assert.Contains("resources/stringresources.fr.baml", names);
            }
        }
    }
}
