using System;
using System.IO;
using System.Xml.Serialization;
using MediaBrowser.Library.Localization;
using MediaBrowser.Library.Persistance;
using MediaBrowser.Library.Logging;

namespace BDScreenSaver
{
    /// <summary>
    /// This class holds all user customized strings that are used in the UI
    /// Add new entries as public variables and add the default value
    /// during definition - please keep this list alphabetically sorted
    /// </summary>
    [Serializable]
    public class MyStrings : LocalizedStringData
    {
        // Ensure this matches version in xml file
        private const string VERSION = "1.0000"; // Whenever new public members are added, increment this

        /// <summary>
        /// Each public field is a persisted string; adding one needs VERSION raised so existing
        /// files are replaced.
        /// </summary>
        public string BDScreenSaverOptionsDesc = "Options for the BDScreenSaver Plug-in.";
        public string BDScreenSaverTestOptionDesc = "This option is for the BDScreenSaver Plug-in.";

        public MyStrings() : base() { Version = VERSION; }

        /// <summary>
        /// Creates a strings object from a file
        /// </summary>
        /// <param name="file">The path to the file</param>
        /// <returns></returns>
        public static MyStrings FromFile(string file)
        {
            // The bound object is checked against VERSION below; a mismatch means the file
            // predates the current set of public strings.
            MyStrings newStrings = new MyStrings();
            XmlSettings<MyStrings>.Bind(newStrings, file);

            Logger.ReportInfo("Using String Data from " + file);

            // Deleting the file before binding a fresh object lets the defaults of this class be
            // written back, so new string fields appear in the file.
            if (VERSION != newStrings.Version)
            {
                // The user version is old - delete it and re-create it
                File.Delete(file);
                newStrings = new MyStrings();
                XmlSettings<MyStrings>.Bind(newStrings, file);
            }

            return newStrings;
        }
    }
}
