using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using chsMetadataProvider;
using MediaBrowser.Library;
using MediaBrowser.Library.Configuration;
using MediaBrowser.Library.Entities;
using MediaBrowser.Library.Plugins;
using MediaBrowser.Library.Providers;
using Xunit;

namespace Tests
{
    /// <summary>The sites' stand-in, reached through the proxy setting as the provider would reach the sites.</summary>
    public sealed class MovieSitesFixture : IDisposable
    {
        readonly MovieSites.Server server;

        public MovieSitesFixture()
        {
            server = new MovieSites.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "movies.xml"));
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + server.Start(0));
        }

        public void Dispose()
        {
            server.Stop();
        }
    }

    public class ChsMetadataProviderTests : IClassFixture<MovieSitesFixture>
    {
        static readonly string PluginPath = typeof(chsMovieProvider).Assembly.Location;

        [Fact]
        public void PluginRegistersItsProviderInPlaceOfTheHostsTmdbProvider()
        {
            Kernel.Instance = new Kernel(new Folder());

            BasePlugin plugin = Host.Program.LoadPlugins(new[] { PluginPath }).Single();

            Assert.Equal(new[] { "FolderNameProvider", "MovieXmlProvider", "ImageFromFolderProvider", "MediaInfoProvider", "chsMovieProvider" },
                Kernel.Instance.MetadataProviderFactories.Select(f => f.Type.Name));
            Assert.Equal("中文影视信息刮削器", plugin.Name);
            Assert.Equal("从 douban.com 和 7176.com 上下载影视信息, 并从 themoviedb.org 下载背景图片.", plugin.Description);
            Assert.Equal(typeof(chsMovieProvider).Assembly.GetName().Version, plugin.Version);
        }

        [Fact]
        public void RefreshFillsAMovieFromAllFourSources()
        {
            Movie movie = Refresh("Inception (2010)").Item1;

            Assert.Equal("盗梦空间", movie.Name);
            Assert.Equal("Inception", movie.SortName);
            Assert.Equal(2010, movie.ProductionYear);
            Assert.Equal(new[] { "克里斯托弗·诺兰" }, movie.Directors);
            Assert.Equal(new[] { "莱昂纳多·迪卡普里奥:柯布", "约瑟夫·高登-莱维特:亚瑟", "艾略特·佩吉:阿里阿德涅", "渡边谦:斋藤" },
                movie.Actors.Select(a => a.Name + ":" + a.Role));
            Assert.Equal(new[] { "动作", "科幻", "悬疑", "美国" }, movie.Genres);
            Assert.Equal(8.8f, movie.ImdbRating);
            Assert.StartsWith("柯布和他的团队潜入目标的梦境", movie.Overview);
            Assert.Equal(148, movie.RunningTime);
            Assert.Equal("PG-13", movie.MpaaRating);
            Assert.Equal(new[] { "Christopher Nolan" }, movie.Writers);
            Assert.Equal("http://cf2.imgobject.com/t/p/original/inception-poster.jpg", movie.PrimaryImagePath);
            Assert.Equal(new[]
            {
                "http://cf2.imgobject.com/t/p/original/inception-backdrop.jpg",
                "http://img3.douban.com/view/photo/raw/public/p460471880.jpg",
                "http://img3.douban.com/view/photo/raw/public/p460471882.jpg"
            }, movie.BackdropImagePaths);
        }

        [Fact]
        public void AMovieNoSiteKnowsIsLeftAsItWas()
        {
            Tuple<Movie, string> refreshed = Refresh("Nobody Knows This");

            Assert.Equal("Nobody Knows This", refreshed.Item1.Name);
            Assert.Single(refreshed.Item1.BackdropImagePaths, path => path.EndsWith("backdrop.jpg"));
            Assert.Null(refreshed.Item1.Overview);
            Assert.Contains("douban 页面中没有找到搜索结果条目", refreshed.Item2);
        }

        [Fact]
        public void TmdbPlotIsUsedOnlyWhenTheEarlierOneIsUnderTenCharactersAndARegionNeedsNoGenre()
        {
            // Douban's summary of this film is 7 characters, and 7176 has a region but no genre
            // and no plot for it.
            Movie movie = Refresh("The Shawshank Redemption (1994)").Item1;

            Assert.StartsWith("Two imprisoned men bond", movie.Overview);
            Assert.Equal("肖申克的救赎", movie.Name);
            Assert.Equal(new[] { "美国" }, movie.Genres);
            Assert.Equal(9.3f, movie.ImdbRating);
        }

        [Theory]
        [InlineData("Some Film [tt1234567] 1080p", "tt1234567")]
        [InlineData("【终结者4】【高清版】", "终结者4")]
        [InlineData("Inception (2010)", "inception")]
        [InlineData("Zardoz.1974.BluRay.720p.x264-CHD", "zardoz")]
        [InlineData("10.08.15.Zardoz.1974.720p.HDTV-silu", "zardoz")]
        [InlineData("The.Shawshank.Redemption.1994.720p.BluRay-CHD", "the shawshank redemption")]
        public void FindMovieNameCleansTheFileName(string fileName, string expected)
        {
            Assert.Equal(expected, chsMovieProvider.FindMovieName(fileName));
        }

        [Fact]
        public void HasHanziFindsChineseCharacters()
        {
            Assert.True(chsMovieProvider.hasHanzi("Inception 盗梦空间"));
            Assert.False(chsMovieProvider.hasHanzi("Inception"));
            Assert.False(chsMovieProvider.hasHanzi(""));
        }

        [Fact]
        public void NeedsRefreshFollowsTheDownloadDateAgeAndItemAge()
        {
            int age = Config.Instance.MetadataCheckForUpdateAge;
            try
            {
                Config.Instance.MetadataCheckForUpdateAge = 14;
                Assert.True(Provider(DateTime.Today, DateTime.MinValue).NeedsRefresh());
                Assert.False(Provider(DateTime.Today, DateTime.Today.AddDays(-3)).NeedsRefresh());
                Assert.True(Provider(DateTime.Today, DateTime.Today.AddDays(-20)).NeedsRefresh());
                Assert.False(Provider(DateTime.Today.AddDays(-200), DateTime.Today.AddDays(-20)).NeedsRefresh());

                Config.Instance.MetadataCheckForUpdateAge = -1;
                Assert.False(Provider(DateTime.Today, DateTime.Today.AddDays(-20)).NeedsRefresh());
                Assert.True(Provider(DateTime.Today, DateTime.MinValue).NeedsRefresh());
            }
            finally
            {
                Config.Instance.MetadataCheckForUpdateAge = age;
            }
        }

        /// <summary>A provider as the host hands it an item, with its persisted download date restored.</summary>
        static chsMovieProvider Provider(DateTime created, DateTime downloaded)
        {
            chsMovieProvider provider = new chsMovieProvider { Item = new Movie { DateCreated = created } };
            typeof(chsMovieProvider).GetField("downloadDate", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(provider, downloaded);
            return provider;
        }

        /// <summary>The host's start over a media folder holding one movie folder, with its log.</summary>
        static Tuple<Movie, string> Refresh(string movieFolder)
        {
            string media = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(media, movieFolder));
            File.WriteAllBytes(Path.Combine(media, movieFolder, "backdrop.jpg"), new byte[0]);
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            try
            {
                Console.SetOut(log);
                Kernel.Instance = new Kernel(Host.Program.BuildLibrary(media));
                Host.Program.LoadPlugins(new[] { PluginPath });
                Host.Program.RefreshMetadata(Kernel.Instance);
                return Tuple.Create((Movie)Kernel.Instance.RootFolder.Children.Single(), log.ToString());
            }
            finally
            {
                Console.SetOut(console);
                Directory.Delete(media, true);
            }
        }
    }
}
