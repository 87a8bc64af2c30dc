// Stand-in for the table tool's settings (TORVILOR.SettingReader): the language the tables are read in.
using UnityEngine;

namespace TORVILOR
{
    public class SettingReader
    {
        public static SettingReader ScriptableObject { get; } = new SettingReader();

        /// <summary>The system language.</summary>
        public SystemLanguage Language { get { return Application.systemLanguage; } }
    }
}
