/*
 * Registers the plugin with the kernel. Init inserts a factory for chsMovieProvider into the
 * kernel's metadata provider factories, takes out the factory whose type is MovieDbProvider, and
 * logs the order, priority and slow flag of each factory left. Name, Description and both version
 * properties report fixed text and the executing assembly's version.
 */
using System.Collections.Generic;
using System.Reflection;
using MediaBrowser.Library;
using MediaBrowser.Library.Logging;
using MediaBrowser.Library.Plugins;
using MediaBrowser.Library.Providers;

namespace chsMetadataProvider
{
    class Plugin : BasePlugin
    {
        internal const string PluginName = "中文影视信息刮削器"; //给插件配置窗口的名称
        internal const string PluginDescription =
            "从 douban.com 和 7176.com 上下载影视信息, 并从 themoviedb.org 下载背景图片."; //plugin window shows
        
        /// <summary>
        /// Inserts at index 5, so the new factory follows the first five existing ones; the loops
        /// below then run over a list that already holds it.
        /// </summary>
        public override void Init(Kernel kernel)
        {
            //在插件开始的地方
            kernel.MetadataProviderFactories.Insert(5, new MetadataProviderFactory(typeof(chsMovieProvider))); //插入算法

           //去除 TMDB 的影视数据库
            foreach (MetadataProviderFactory provider in kernel.MetadataProviderFactories)
            {
                // Compares the full type name as text, and only the first matching factory is
                // removed.
                if (provider.Type.ToString() == "MediaBrowser.Library.Providers.MovieDbProvider")
                {
                    kernel.MetadataProviderFactories.Remove(provider);
                    Logger.ReportInfo("已经移除: " + provider.Type.ToString());
                    // The break right after Remove ends the foreach before its enumerator moves on
                    // over the changed list.
                    break;
                }
            }

            foreach (MetadataProviderFactory provider in kernel.MetadataProviderFactories)
            //调试代码, 进行数据追踪
            {
                Logger.ReportInfo(provider.Type.ToString() +"次序: " +provider.Order.ToString()
                    +"优先级:" + provider.Priority.ToString()
                    +"速度:" + provider.Slow.ToString());
            }
        }

        public override string Name
        {
            get { return PluginName; }
        }

        public override string Description
        {
            get { return PluginDescription; }
        }

        public override System.Version LatestVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
            // Assignments are ignored, and the getter reads the version from the executing
            // assembly each time, which Version also returns.
            set { }
        }

        public override System.Version Version
        {
            get
            {
                return LatestVersion;
            }
        }
    }
}
