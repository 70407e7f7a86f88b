/*
 * Reads the LanguagesConfig.json in the test output folder and checks its entries for en-US, de-DE
 * and fr-FR and for a Name of Deutsch. It then round-trips a one-language configuration through
 * Serialize and Deserialize using a temporary file.
 */
using FenroTor.UI.ViewModels;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace FenroTor.UI.Tests
{
    /// <summary>
    /// MainViewModel reads the shipped LanguagesConfig.json and SetLanguageDictionary looks its
    /// entries up by ShortCode, or by the Name "Deutsch" for any other culture.
    /// </summary>
    public class LanguageConfigurationTests
    {
        [Fact]
        public void ShippedFile_HoldsEveryLanguageThatSetLanguageDictionaryLooksUp()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanguagesConfig.json");

            LanguageConfiguration configuration = LanguageConfiguration.Deserialize(new FileInfo(path));

            // First throws if no entry has this ShortCode, so a missing language fails the test
            // with an exception before Assert.Equal runs.
            Assert.Equal("1033", configuration.Languages.First(l => l.ShortCode == "en-US").Code);
            Assert.Equal("1031", configuration.Languages.First(l => l.ShortCode == "de-DE").Code);
            Assert.Equal("1036", configuration.Languages.First(l => l.ShortCode == "fr-FR").Code);
            Assert.Contains(configuration.Languages, l => l.Name.Equals("Deutsch"));
        }

        [Fact]
        public void Serialize_WritesAFileThatDeserializeReadsBack()
        {
            // GetTempFileName creates an empty file at this path, and Serialize then overwrites
            // it.
            string path = Path.GetTempFileName();
            var configuration = new LanguageConfiguration { Languages = new[] { new Language { Name = "Français", Code = "1036", ShortCode = "fr-FR" } } };

            configuration.Serialize(path);
            Language language = Assert.Single(LanguageConfiguration.Deserialize(new FileInfo(path)).Languages);
            // The file is deleted before the assertion, so a failed comparison still removes it.
            // An exception thrown by Deserialize would leave it behind.
            File.Delete(path);

            // The ç in the name checks that non-ASCII text survives writing and reading back.
            Assert.Equal(("Français", "1036", "fr-FR"), (language.Name, language.Code, language.ShortCode));
        }
    }
}
