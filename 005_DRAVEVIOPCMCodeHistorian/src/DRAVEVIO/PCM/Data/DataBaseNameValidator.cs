using System;
using System.Resources;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// Checks that a project name can be used as the name of its database and of its files.
    /// </summary>
    internal class DataBaseNameValidator
    {
        private const int MAXLENGTH = 123;
        private const string ILLEGALCHARACTERS = "[]'\"\\/:*?<>|";

        /// <summary>
        /// Rejects null or blank names, names over 123 characters, names containing any listed
        /// character, and names with leading or trailing whitespace; only the last message carries
        /// the name.
        /// </summary>
        internal static void Validate(string name, ResourceManager resourceManager)
        {
            if (name == null || name.Trim().Length == 0)
            {
                throw new Exception(resourceManager.GetString("EXCEPTION_ProjectNull"));
            }
            if (name.Length > MAXLENGTH || name.IndexOfAny(ILLEGALCHARACTERS.ToCharArray()) >= 0 || name != name.Trim())
            {
                throw new Exception(resourceManager.GetString("EXCEPTION_IllegalProjectName") + " " + name);
            }
        }
    }
}
