/*
 * JSON model of LanguagesConfig.json: a Languages array of Name, Code and ShortCode entries, read
 * and written with Newtonsoft.Json.
 */
using System.IO;
using Newtonsoft.Json;

namespace FenroTor.UI.ViewModels
{
    public class LanguageConfiguration
    {
        public void Serialize(string destinationPath) => File.WriteAllText(destinationPath, Serialize());
        public string Serialize() => JsonConvert.SerializeObject(this);

        /// <summary>
        /// Reads the whole file as text, then parses it; a missing file throws.
        /// </summary>
        public static LanguageConfiguration Deserialize(FileInfo sourceFile) => Deserialize(File.ReadAllText(sourceFile.FullName));
        public static LanguageConfiguration Deserialize(string languagesJson) => JsonConvert.DeserializeObject<LanguageConfiguration>(languagesJson);
        public Language[] Languages { get; set; }
    }
    public class Language
    {
        public string Name { get; set; }
        public string Code { get; set; }

        public string ShortCode { get; set; }
    }
}
