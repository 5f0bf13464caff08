/*
 * Registers the backdrop screen saver with the host application. Init points the kernel's
 * screen-saver UI at an embedded resource, creates the configuration object and logs the loaded
 * version. If any of those steps throws, it logs the exception instead. The remaining overrides
 * return fixed metadata that the host reads: name, description, upgrade text, load timing, global
 * install, required and tested host versions, and plugin category.
 */
using System;
using MediaBrowser.Library;
using MediaBrowser.Library.Plugins;
using MediaBrowser.Library.Entities;
using MediaBrowser.Library.Logging;
using MediaBrowser.Library.Persistance;
using MediaBrowser.LibraryManagement;
using MediaBrowser.Library.Localization;
using System.Security.Cryptography;
using Microsoft.MediaCenter.UI;

namespace BDScreenSaver
{
    public class Plugin : BasePlugin
    {
        static readonly Guid BDScreenSaverGuid = new Guid("00df7baf-1e1a-43eb-a4b8-995df8e7f412");
        MyConfig config;

        public override void Init(Kernel kernel)
        {
            try
            {
                kernel.ScreenSaverUI = "resx://BDScreenSaver/BDScreenSaver.Resources/BackdropSS#BackdropSS";
                config = new MyConfig();
                Logger.ReportInfo("BDScreenSaver (version " + this.Version + ") Plug-in Loaded.");
            }
            catch (Exception e)
            {
                // The exception is only logged, so a failure does not reach the host, and config
                // stays null if the UI assignment is what threw.
                Logger.ReportException("Error initializing BDScreenSaver - probably incompatable MB version", e);
            }
        }

        public override MBLoadContext InitDirective
        {
            // Asks the host to run Init at the beginning of kernel initialization.
            get { return MBLoadContext.InitKernalBegin; }
        }

        public override string Name
        {
            get { return "BackDrops SS"; }
        }

        public override string Description
        {
            get { return "Backdrop Screen Saver for MediaBrowser"; }
        }

        public override string UpgradeInfo
        {
            get
            {
                return "Alpha Version "+this.Version+
                    ". This update is still just a POC but provides more backdrops in the rotation.  Requires Hydra.";
            }
        }

        public override bool InstallGlobally
        {
            get { return true; }
        }

        public override Version RequiredMBVersion
        {
            // The required and tested versions are both 2.5.0.0.
            get { return new Version(2, 5, 0, 0); }
        }

        public override Version TestedMBVersion
        {
            get { return new Version(2, 5, 0, 0); }
        }

        public override string PluginClass
        {
            get { return "ScreenSavers"; }
        }
    }
}
