/*
 * Fills a Movie item with Chinese metadata from three web sources. Fetch turns the file name into
 * a search term with FindMovieName, then asks douban's Atom search for one hit, which sets name,
 * cover, overview and a stills page link and yields the IMDb id. With that id it scrapes the 7176
 * page by regexes and then reads the TMDB lookup, whose values can overwrite earlier ones; douban
 * stills are appended to the backdrops last. The persisted downloadDate drives NeedsRefresh, and
 * the persisted stills link can be reused by a later Fetch; xmlFetch and WebFetch do the HTTP
 * requests.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Threading;
using System.Text.RegularExpressions;
using System.Net;
using System.Web;
using MediaBrowser;
using MediaBrowser.Library.Entities;
using MediaBrowser.Library.Logging;
using MediaBrowser.Library.Providers;
using MediaBrowser.Library.Providers.Attributes;
using MediaBrowser.Library.Configuration;
using MediaBrowser.Library.Persistance;
using MediaBrowser.Library;

namespace chsMetadataProvider
{
    /// <summary>
    /// Declares Movie as the supported item type; each fetch method below casts Item to Movie.
    /// </summary>
    [SupportedType(typeof(Movie))]//定义这个类型只能刮削影视
    class chsMovieProvider : BaseMetadataProvider
    {
        /// <summary>
        /// MinValue means no fetch has run yet. A douban search sets it to the current time when it
        /// starts, and Fetch sets it to today's date once an IMDb id was found; NeedsRefresh
        /// compares it with today.
        /// </summary>
        [Persist]
        private DateTime downloadDate = DateTime.MinValue;

        /// <summary>
        /// Holds the IMDb id that Fetch got from douban, stored with the item's other persisted
        /// fields.
        /// </summary>
        [Persist]
        private string moviedbId; //imdbID

        // 在此需要获取图片的部分地址
        [Persist]
        private string linkDoubanPhotos;

        /// <summary>
        /// The checks run in order and the first that applies decides: refresh switched off (-1)
        /// after a first fetch, an item older than 180 days after a first fetch, or a download
        /// younger than the configured age all give false; otherwise true. An item never fetched
        /// (MinValue) skips the first two checks.
        /// </summary>
        public override bool NeedsRefresh() //刷新影视缓存的方法
        {
            if (Config.Instance.MetadataCheckForUpdateAge == -1
                    && downloadDate != DateTime.MinValue) //获取插件配置文件: MetadataCheckForUpdateAge = -1 , 因此不会清理检查更新影视数据
            {                
                //禁止自动定期刷新影视元数据信息
                Logger.ReportInfo("MetadataCheckForUpdateAge = -1 , 因此不会清理检查更新影视数据");
                return false;
            }

            DateTime today =DateTime.Today;
            // The item's DateCreated, not the download date, sets this age: an item created 200
            // days ago that has been fetched once is not refreshed again.
            TimeSpan t = today.Subtract( base.Item.DateCreated);
            if ((t.TotalDays>180)&&(downloadDate!=DateTime.MinValue))
            {                
                return false;
            }

            // With MinValue the span is hundreds of thousands of days, so a never-fetched item
            // passes. Example: an age setting of 30 and a download 10 days ago give 10 < 30, so no
            // refresh; at 30 days or more the method returns true.
            if (DateTime.Today.Subtract(downloadDate).TotalDays < Config.Instance.MetadataCheckForUpdateAge) //未满足自动定时刷新的要求
            {
                return false;
            }

            return true; //满足自动刷新要求
        }

        public override void Fetch() //联网获取电影元数据信息的方法
        {
            Thread.Sleep(1000);  //刮削之前先沉睡1秒
            String imdbnumber = null;

            Logger.ReportInfo("中文剧情: 当前电影名称为: " + Item.LongName); //刷新检测之后获得的电影名称
            // movieName is either a cleaned title or, when the file name carries a bracketed tt
            // id, that id itself, which then becomes the douban query.
            string movieName = FindMovieName(Item.LongName);
            Logger.ReportInfo("中文剧情: 当前电影完整名称为: " + Item.LongName);

            #region 电影信息的处理
            //经过正则表达式处理之后获得真正的文件名, 开始刮削
            imdbnumber = FetchImdbByDouban(movieName);//先从douban获得IMDB编号

            // Without an id neither 7176 nor TMDB is asked, since both look a movie up by its IMDb
            // id.
            if (imdbnumber != null)//没有成功则上面函数已经写入了log,再往网站请求也没有意义
            {
                moviedbId = imdbnumber; //缓存影片的IMDB编号
                // 7176 runs before TMDB, so TMDB's year, poster, runtime, certification, writers
                // and backdrop list can replace what douban and 7176 set; TMDB's overview is used
                // only when the current one is shorter than 10 characters.
                FetchMovieDataBy7176(imdbnumber, true); //从7176刮削影视信息
                FetchMovieDataByTMDB(imdbnumber, true); //从TMDB刮削影视信息
            }
            
            #endregion

            #region 剧照图片的处理
            //运行代码抓取 douban 的电影剧照
            if (!string.IsNullOrEmpty(linkDoubanPhotos) && linkDoubanPhotos.Contains("photos"))
            {
                // Runs after TMDB because TMDB replaces BackdropImagePaths with a new list; the
                // douban stills are appended to that list. It runs even when no id was found,
                // using the link from this search or one persisted from an earlier fetch.
                FetchPhotosByDouban(linkDoubanPhotos);
            }
            #endregion

            // Returning here leaves downloadDate as the douban search set it, not at today's date.
            if (imdbnumber == null)
            {
                return;
            }

            // Today's date without a time part, which NeedsRefresh compares against.
            downloadDate = DateTime.Today; //刷新日期赋值

            Logger.ReportInfo("更新完毕的事件:" + downloadDate.ToString());

        }

        /// <summary>
        /// Downloads the douban stills page and appends the full-size address of each still whose
        /// width/height ratio lies between 1.3 and 2.0 to the backdrops. Returns true when at least
        /// one cover/prop pair matched, even if every one was filtered out, and false when the page
        /// can't be fetched, isn't a stills page, or nothing matches.
        /// </summary>
        private bool FetchPhotosByDouban(String urlPhotos)
        //在 douban 搜索 iMDB 对应的剧照页面 urlPhotos , 从页面处理中获取电影剧照信息

        //输出的结果是有如下类型的 http 章节 ...
        //<div class="cover"><a href="http://www.douban.com/photos/photo/2158548554/"><img src="http://img5.douban.com/pview/movie_photo/thumb/public/p2158548554.jpg" /></a></div>
        //<div class="prop">627x470<span>(69k)</span></div>
        {
            
            try
            {
                Movie movieItem = (Movie)Item;
                Boolean success = false;

                #region douban的电影图片搜索
                string LinkMoviePhotoDouban = "?type=S&sortby=time&size=b"; //douban 电影搜索剧照                 
                // The query text is appended to the stills link built by FetchImdbByDouban, i.e.
                // the subject page address with "photos" added.
                string photoPage = WebFetch(urlPhotos + LinkMoviePhotoDouban, Encoding.UTF8);
                #endregion

                // WebFetch returns null on any request error.
                if (photoPage == null) //控制如果没有页面可以打开 , 就退出这个函数
                {
                    Logger.ReportInfo("无法打开 douban 剧照下载页面.");
                    return false;
                }

                // A page that lacks the word 剧照 is taken as the wrong page, and no backdrop is
                // added.
                if (!photoPage.Contains("剧照")) //控制如果没有页面可以打开 , 就退出这个函数
                {
                    Logger.ReportInfo("没有打开正确的 douban 剧照下载页面.");
                    return false;
                }

                // photo4 and photo5 capture the width and height around the "x" in the prop div.
                // For "627x470<span>(69k)</span>", photo5 takes only "470"; the span is passed over.
                Regex rgPhotoLinks = new Regex("<div class=\"cover\"><a href=\"(?<photo1>[^\"]*)\"><img src=\"(?<photo2>[^\"]*)\" /></a></div>(?<photo3>[^.]*)<div class=\"prop\">(?<photo4>[^.]*)x(?<photo5>\\d+)[^\"]*</div>");

                Match photoLink=rgPhotoLinks.Match(photoPage);

                
                if (photoLink.Success)
                {

                    // Walks the matches in page order; both branches must advance photoLink with
                    // NextMatch, or the loop would never end.
                    while(photoLink.Success)
                        {
                        // Replaces every "thumb" in the thumbnail address with "raw" to get the
                        // full-size image address.
                        string rawPhotoUrl = photoLink.Groups["photo2"].Value.Replace("thumb", "raw").Trim(); //抓取 Movie Backdrop
                        //获取到的图片尺寸 , char 630x470
                        float width= Convert.ToSingle(photoLink.Groups["photo4"].Value.Trim());
                        float height = Convert.ToSingle(photoLink.Groups["photo5"].Value.Trim());
                        // Example: 627x470 gives 627/470 ≈ 1.33, inside the 1.3 to 2.0 band, so it
                        // is kept; a portrait 470x627 gives 0.75 and is skipped.
                        float aspectRatio = width/ height;
                        if (aspectRatio < 1.3 || aspectRatio > 2.0)
                            {
                            Logger.ReportInfo("当前剧照纵横比有问题.");
                                photoLink = photoLink.NextMatch(); 
                                continue;
                            }
                        else
                            {
                            movieItem.BackdropImagePaths.Add(rawPhotoUrl);
                            photoLink = photoLink.NextMatch();     
                            }
                    }
                    
                              
                    success = true;
                }
                else
                {
                    success = false;
                }

            
                return success;
            }

            catch
            {
                // Any exception, such as a width or height that Convert.ToSingle can't read, ends
                // the walk with false; addresses added before it stay in the list.
                return false;
            }

        }
        
        
        /// <summary>
        /// Reads the single entry of a douban search: it sets Name, PrimaryImagePath, Overview and
        /// linkDoubanPhotos as it meets the matching elements, and returns the IMDb id, or null
        /// when the search fails, finds nothing or lists no imdb attribute.
        /// </summary>
        private string FetchImdbByDouban(String movieName)
        //在 douban 搜索 iMDB 对应的影片名称 movieName , 从页面处理中获取电影信息, 返回值是 iMDB

        //douban 抓取 xml 的样式如下:
        /*
        <?xml version='1.0' encoding='UTF-8'?>
        <feed xmlns='http://www.w3.org/2005/Atom' xmlns:opensearch='http://a9.com/-/spec/opensearch/1.1/' xmlns:openSearch='http://a9.com/-/spec/opensearch/1.1/' xmlns:gd='http://schemas.google.com/g/2005' xmlns:db='http://www.douban.com/xmlns/'>
        <opensearch:startIndex>1</opensearch:startIndex>
        <opensearch:itemsPerPage>1</opensearch:itemsPerPage>
        <entry>
        <id>http://api.douban.com/movie/subjects/2146829</id>
        <title>神奇的魔镜</title>
        <link rel='self' href='http://api.douban.com/movie/subjects/2146829'/>
        <link rel='alternate' href='http://movie.douban.com/subject/2146829/'/>
        <link rel="image" href="http://img3.douban.com/spic/s4502485.jpg" />
        <db:attribute name='alt_title'>A Christmas Prelude</db:attribute>
        <db:attribute name="imdb">http://www.imdb.com/title/tt13392602</db:attribute>
        <db:attribute name="mobile_url">http://movie.douban.com/mobile/subject/2146829/</db:attribute>
        <db:attribute lang="zh_CN">神奇的魔镜</db:attribute>
        <db:attribute lang="en">A Christmas Prelude</db:attribute>
        <db:attribute lang="en">Tale Of Windspinner</db:attribute>
        <db:attribute name="year">2001</db:attribute>
        <db:attribute name="movie_type">NULL</db:attribute>
        <db:attribute name="version"></db:attribute>
        <db:attribute name="mainland_pubdate"></db:attribute>
        <db:attribute name="mainland_pubdate"></db:attribute>
        <summary>加拿大、法国合作的家庭幻想电影。小女孩瓦尼娜大清早醒来，外面正下着大雪，爸爸去了北极。瓦尼娜很想见到在北极忙碌的爸爸，于是她进了院子里的工具房，找她爸爸送给她的一面神奇的魔镜。魔镜把瓦尼娜带到了一个打扮奇特的孩子玩雪的地方。穿上奇特衣服的瓦尼娜与玩雪的孩子们一起做魔镜游戏。突然几个孩子把瓦尼娜捉住，拉那雪橇将她带到了一个只有孩子们和他们的心灵导师—蔡斯的狮鹰兽才能进入的空中城堡里。最后，瓦尼娜在小狮鹰和几个雪孩子的陪伴下登上了通往北极的天梯。</summary>
        </entry>
        </feed>
        */
    {
        try
        {
            Movie movieItem = (Movie)Item;
            // Set before the request, so even a search that returns nothing leaves a date that is
            // no longer MinValue.
            downloadDate = DateTime.Now; // 缓存影片的刷新日期

            String ImdbCodeDouban = null; //用于存变量

            #region douban的电影搜索
            // max-results=1 asks for a single entry, and only the first entry is read in any case.
            string URLDoubanRest = "http://api.douban.com/movie/subjects?start-index=1&max-results=1&alt=atom&apikey=YOUR_DOUBAN_API_KEY&q=";

            // The name is URL-encoded as UTF-8, so Chinese titles can be sent in the query string.
            string doubanSearchUrl = URLDoubanRest + HttpUtility.UrlEncode(movieName, Encoding.UTF8);
            Logger.ReportInfo("从 douban 搜索 iMDB:" +doubanSearchUrl);
            #endregion

            // xmlFetch returns null once both of its attempts have failed.
            XmlDocument searchResult = xmlFetch(doubanSearchUrl);

            if (searchResult != null)
            {
                XmlNodeList entries = searchResult.GetElementsByTagName("entry");
                // With no entry the method returns null before any item field is changed.
                if (entries.Count == 0)
                {
                    Logger.ReportInfo("douban 页面中没有找到搜索结果条目.");
                    return null;
                }

                XmlNodeList chsMetadataList = entries.Item(0).ChildNodes;

                // Child elements are told apart by substring tests on the lower-cased element
                // name, and the else-if order matters: a name containing both "title" and "db" is
                // handled as a title. db:attribute elements fall to the last branch; id and other
                // elements match nothing.
                foreach (XmlNode chsMetadata in chsMetadataList)
                {
                    #region 获取电影名称
                    if (chsMetadata.Name.ToLower().Contains("title"))
                    {
                        string movieChsName = chsMetadata.InnerText;
                        if (movieChsName != null)
                        {
                            // Set from the title first; a later zh_CN attribute with text
                            // overwrites it, since the loop goes on in document order.
                            movieItem.Name = movieChsName;//获取电影名称
                            Logger.ReportInfo("从 douban 获得的电影名称:" + movieItem.Name);
                        }
                    }
                    #endregion
                    #region 获取电影封面
                    else if (chsMetadata.Name.ToLower().Contains("link"))
                    //可以获得靠近 douban 的电影剧照页面
                    //<link rel="image" href="http://img3.douban.com/spic/s8867475.jpg" />
                    {
                        // Only a link whose href contains the movie site's host becomes the stills
                        // link: that href with "photos" appended. A link element without href
                        // throws here, and the search returns null.
                        if (chsMetadata.Attributes["href"].Value.Contains("movie.douban.com")) //以下代码用于获取电影剧照?type=S&sortby=time&size=b
                        {
                            linkDoubanPhotos = chsMetadata.Attributes["href"].Value.Trim() + "photos";
                            //我们在这里为链接加上了后面一段用来搜索图片的链接转换
                            Logger.ReportInfo("从 douban 获得的图片地址:" + linkDoubanPhotos);
                        }

                        if (chsMetadata.Attributes["href"].Value.Contains("spic"))
                        {
                            // Replaces "spic" with "lpic" in the image link and makes the result
                            // the cover.
                            string movieCoverLink = chsMetadata.Attributes["href"].Value.Replace("spic", "lpic"); //调节大图片显示
                            movieItem.PrimaryImagePath = movieCoverLink.Trim();
                            Logger.ReportInfo("从 douban 获得的封面地址:" + movieItem.PrimaryImagePath);
                        }
                    }
                    #endregion
                    #region 获取电影的中文剧情
                    else if (chsMetadata.Name.ToLower().Contains("summary"))
                        {
                            movieItem.Overview = chsMetadata.InnerText;
                            if (movieItem.Overview != null)
                            {
                                // Blank lines become single line breaks; Replace runs once, so
                                // three newlines in a row end up as two.
                                movieItem.Overview = movieItem.Overview.Replace("\n\n", "\n");
                                Logger.ReportInfo("从 douban 获得的电影剧情:" + movieItem.Overview);
                            }
                        }
                    #endregion
                    #region 获取电影名称和 iMDB
                    else if (chsMetadata.Name.ToLower().Contains("db"))//取得IMDB编号
                        {
                            // An attribute can carry lang or name, and both are checked on their
                            // own; only zh_CN text that isn't empty renames the item.
                            if (chsMetadata.Attributes["lang"] != null)
                            {
                                if (chsMetadata.Attributes["lang"].Value == "zh_CN")
                                {
                                    string movieCNName = chsMetadata.InnerText.Trim();
                                    if (!string.IsNullOrEmpty(movieCNName))
                                    {
                                        movieItem.Name = movieCNName;
                                    }
                                }
                            }

                            if (chsMetadata.Attributes["name"] != null)
                            {
                                if (chsMetadata.Attributes["name"].Value == "imdb")
                                {
                                    // The id is the address's last segment, 7 or 8 digits after "tt",
                                    // with or without a trailing slash.
                                    string imdbAddress = chsMetadata.InnerText.Trim().TrimEnd('/');
                                    // Example: an address ending "/title/tt0123456/" loses the
                                    // slash in TrimEnd and then gives "tt0123456" after the last
                                    // slash; an address with no slash at all is taken whole.
                                    ImdbCodeDouban = imdbAddress.Substring(imdbAddress.LastIndexOf('/') + 1);
                                    Logger.ReportInfo("从 douban 找到的 iMDB:" + ImdbCodeDouban);
                                }
                            }
                        }
                    #endregion
                }

                // Null when no imdb attribute was seen, even though name, cover or overview may
                // already have been set.
                return ImdbCodeDouban;               

            }//end of if (searchResult != null)

           else //no iMDB from douban.com
           {
               Logger.ReportInfo("未能从 douban 获得 iMDB 搜索页面");
               return null;
           }

           
            }
            catch
            {
               // Any exception returns null; fields set before it keep their new values.
               Logger.ReportInfo("从 douban 搜索 iMDB 时出错");
                return null;
            }

        } // end of FetchImdbByDouban


        /// <summary>
        /// Looks the movie up on TMDB by IMDb id and writes overview (only as a fallback), year,
        /// runtime, certification, writers, poster and backdrops into the item. Returns false when
        /// no document comes back or anything throws; fields written before a throw stay.
        /// </summary>
        private bool FetchMovieDataByTMDB(String iMDB, bool all)
    {           
            //从The Move DB (http://api.themoviedb.org/) 获得搜索结果xml文件, 并调用方法进行处理.

            /* // xml的范例如下:
             * <SearchResults>
                    <!-- Movie -->
                    <movie>
                        <popularity>47</popularity>
                        <translated>false</translated>
                        <adult>false</adult> 
                        <language>en</language>
                        <original_name>Inception</original_name>
                        <name>Inception</name>
                        <alternative_name/>
                        <movie_type>movie</movie_type>
                        <id>27205</id>
                        <imdb_id>tt1375666</imdb_id>
                        <url>http://www.themoviedb.org/movie/27205</url>
                        <votes>3630</votes>
                        <rating>8.3</rating>
                        <certification>PG-13</certification>
                        <overview>Cobb steals information from his targets by entering their dreams. Saito offers to wipe clean Cobb's slate of any crimes if he and his team can accomplish the toughest endeavor for Saito - planting an idea in a competitor's subconscious.</overview>
                        <released>2010-07-16</released>
                        <runtime>148</runtime>
                        <budget>160000000</budget>
                        <revenue>825532764</revenue>
                        <tagline />
                        <images>
                            <image type="poster" size="original" url="http://cf2.imgobject.com/t/p/original/oYuLEt3zVCKq57qu2F8dT7NIa6f.jpg" id="1823808"/>
                            <image type="backdrop" size="original" url="http://cf2.imgobject.com/t/p/original/4kRm6Z4aWzNIEDtw8rtA79O5dB3.jpg" id="17172"/>
                        </images>
                        <filenames />
                        <keywords>
                            <keyword id="9663">sequel</keyword>
                            <keyword id="9715">superhero</keyword>
                            <keyword id="9716">vigilante</keyword>
                        </keywords>
                        <genres>
                            <category name="Drama" type="genre" url="http://www.themoviedb.org/genre/drama">
                            <category name="Mystery" type="genre" url="http://www.themoviedb.org/genre/mystery">
                            <category name="Suspense" type="genre" url="http://www.themoviedb.org/genre/suspense">
                            <category name="Thriller" type="genre" url="http://www.themoviedb.org/genre/thriller">
                        </genres>
                        <countries />
                        <studios />
                        <languages>
                            <language code="ja" name="日本語" />
                            <language code="en" name="English" />
                        </languages>
                        <cast>
                            <person job="Actor" character="Dom Cobb" url="http://www.themoviedb.org/person/6193" id="6193"><![CDATA[ Leonardo DiCaprio ]]></person>
                            <person job="Actor" character="Arthur" url="http://www.themoviedb.org/person/2037" id="2037"><![CDATA[ Joseph Gordon-Levitt ]]></person>
                            <person job="Actor" character="Dom Cobb" url="http://www.themoviedb.org/person/24045" id="24045"><![CDATA[ Marion Cotillard ]]></person>
                            <person job="Director" character="" url="http://www.themoviedb.org/person/525" id="525"><![CDATA[ Christopher Nolan ]]></person>
                            <person job="Author" character="" url="http://www.themoviedb.org/person/525" id="525"><![CDATA[ Christopher Nolan ]]></person>
                        </cast>
                    </movie>
                </SearchResults>
             */

            try
            {
                Movie movieItem = (Movie)Item;

                #region The Movie DB的电影搜索
                // {0} takes the IMDb id and {1} the API key, matching the argument order of
                // string.Format below.
                const string URLViaTMDBImdbLookup = "http://api.themoviedb.org/2.1/Movie.imdbLookup/en/xml/{1}/{0}";
                string KeyViaTMDB = "YOUR_TMDB_API_KEY";
                String URLTMDBRest = string.Format(URLViaTMDBImdbLookup, iMDB,KeyViaTMDB);
                #endregion

                XmlDocument movieData = xmlFetch(URLTMDBRest);

       
                if (movieData != null)
                {
                        #region TMDB数据处理：剧情
                        // Keeps the douban or 7176 overview unless it is under 10 characters long.
                        // Overview must not be null here: a null one throws, the method returns
                        // false, and nothing from TMDB is applied.
                        if (movieItem.Overview.Length < 10)
                        { //只有在 douban 没有获得剧情数据, 才用 TMDB 的
                            movieItem.Overview = movieData.SafeGetString("//movie/overview");

                            if (movieItem.Overview != null)
                            {
                                movieItem.Overview = movieItem.Overview.Replace("\n\n", "\n");
                            }
                        }
                        #endregion

                        #region TMDB数据处理：年代
                        string year = movieData.SafeGetString("//movie/released");
                        if (!string.IsNullOrEmpty(year))
                        {
                            // Takes the first four characters of the release date, e.g.
                            // "2010-07-16" gives 2010; a shorter date or non-digits there throw
                            // and end the method with false.
                            movieItem.ProductionYear = int.Parse(year.Substring(0,4));
                        } 
                        #endregion
                        #region TMDB数据处理：时间长度
                        // Runtime and certification are overwritten with whatever the lookup
                        // returns, with no check for a missing value.
                        movieItem.RunningTime = movieData.SafeGetInt32("//movie/runtime");
                        #endregion
                        #region TMDB数据处理：MPAA
                        movieItem.MpaaRating = movieData.SafeGetString("//movie/certification");
                        #endregion

                        #region TMDB数据处理：编剧
                        // Writers is cleared first and a list is made only on the first Author;
                        // with no Author entries it stays null, dropping any earlier writers.
                        movieItem.Writers = null;
                        foreach (XmlNode person in movieData.SelectNodes("//cast/person[@job='Author']"))
                        {
                            if (movieItem.Writers == null)
                                movieItem.Writers = new List<string>();
                            string writer = person.InnerText.Trim();
                            if (!string.IsNullOrEmpty(writer))
                                movieItem.Writers.Add(writer);
                        }
                        #endregion

                        #region TMDB数据处理：封面图片
                        // The original-size poster replaces the douban cover when an address comes
                        // back.
                        string posterPath = movieData.SafeGetString("//movie/images/image[@type='poster' and @size='original']/@url");
                        if (posterPath != null)
                        {
                            movieItem.PrimaryImagePath = posterPath;
                        } 
                        #endregion

                        #region TMDB数据处理：背景图片
                        // A fresh list discards every backdrop set before; the douban stills are
                        // appended to this list later in Fetch.
                        movieItem.BackdropImagePaths = new List<string>();
                        foreach (XmlNode backdrop in movieData.SelectNodes("//movie/images/image[@type='backdrop' and @size='original']/@url"))
                        {
                            // Each selected node is the url attribute itself, so InnerText is the
                            // image address.
                            movieItem.BackdropImagePaths.Add(backdrop.InnerText);
                        }
                        #endregion

                        return true;

                    } //end of if (movieData != null)
                else
                {
                    return false;
                }
            }

            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Downloads the 7176 page for the IMDb id, confirms it by its title, then pulls name,
        /// year, sort name, people, genres, region, IMDb rating and overview with separate regexes.
        /// Each part is applied only when its pattern matches, so a page laid out differently
        /// leaves that field as it was; any exception ends the method with false and keeps what was
        /// set before.
        /// </summary>
        private bool FetchMovieDataBy7176(String iMDB, bool all)
        //在 7176 搜索 iMDB 对应的影片名称 movieName , 从页面处理中获取电影信息
        //7176 的页面格式可访问 http://www.7176.com/title/tt2234155
        {
            try
            {
                Movie movieItem = (Movie)Item;

                #region 7176电影搜索
                //搜索URL是 http://www.7176.com/title/tt2234155
                string movieUrl = "http://www.7176.com/title/" + iMDB;
                Logger.ReportInfo("影视信息网址:" + movieUrl);
                #endregion

                // The page is decoded as GB2312; if the runtime can't supply that encoding,
                // GetEncoding throws and the catch returns false.
                string moviePage = WebFetch(movieUrl, System.Text.Encoding.GetEncoding("GB2312"));
                if (moviePage == null)
                {
                    Logger.ReportInfo("未能从 7176 获得影视信息." + moviePage);
                    return false;
                }

                /*
                处理7176页面格式:
                <title>《X战警：逆转未来》(2014)电影资料_剧情简介_演职员表_图片分享_图片下载 _高清图库 - 7176电影网</title>
                <a href="http://www.7176.com/person/nm0275066/">莎妮·卡博</a>
                <h1>X战警：逆转未来  <span class=hhh2>(2014)</span></h1>
                <tt>X-Men: Days of Future Past</tt>
                <span class=hhh><span class=rr>C</span>Comment (285M+154P)</span><span class=hh>&nbsp;/&nbsp;</span>
                <span class="hhh" ><span class=rr>★</span> 8.63<span class=font12></span> (45,140) </span> 
                <tr bgcolor="#DFEFF6"><td><div align="right"><span class="STYLE2">导演：</span></div></td><td colspan=2 ><a href=http://www.7176.com/name/nm0001110/>布莱恩·辛格</a></td></tr>
                <tr bgcolor="#DFEFF6"><td><div align="right"><span class="STYLE2">主演：</span></div></td><td colspan=2 ><a href="http://www.7176.com/name/nm0000017/">休·杰克曼</a><font color=#098005> 饰&nbsp; 罗根/金刚狼 </font><br/>
                <a href="http://www.7176.com/name/nm0002766/">詹姆斯·麦卡沃伊</a><font color=#098005> 饰&nbsp; X教授 </font><br/>
                <a href="http://www.7176.com/name/nm0000419/">詹妮弗·劳伦斯</a><font color=#098005> 饰&nbsp; X教授/兽尔 </font><br/>
                <a href="http://www.7176.com/name/nm0000699/">伊恩·麦克莱恩</a><font color=#098005> 饰&nbsp; 磁力王/艾瑞克 </font><br/>
                <a href="http://www.7176.com/name/nm0805140/">娜塔莎·里昂</a><font color=#098005> 饰&nbsp; 月女孩 </font><br/>
                <a href="http://www.7176.com/name/nm0001570/">温仕石</a><font color=#098005> 饰&nbsp; 旋风 </font><br/>
                <a href="http://www.7176.com/name/nm0004003/">迈克尔·费恩</a><font color=#098005> 饰&nbsp; 痛嗜 </font><br/>
                <a href="http://www.7176.com/name/nm0412426/">尼古拉斯·饶德</a><font color=#098005> 饰&nbsp; 念兽 </font><br/>
                <a href="http://www.7176.com/name/nm0853644/">伊芙·布莱尔</a><font color=#098005> 饰&nbsp; 锅妈 </font><br/>
                <a href="http://www.7176.com/name/nm0001835/">汉斯·齐默</a><font color=#098005> 饰&nbsp; Derek_Landy（配乐） </font><br/>
                <a href="http://www.7176.com/name/nm0148189/">托马斯·肯拉曼</a><font color=#098005> 饰&nbsp; Jonathan_Frakes（配乐） </font><br/>
                <a href="http://www.7176.com/name/nm0800251/">斯科特·米切尔·罗森博格</a><font color=#098005> 饰&nbsp; 编剧 </font></td></tr>
                <tr bgcolor="#EEF7FA"><td><div align="right"><span class="STYLE2">类型：</span></div></td><td colspan=2><span class="mn"><a href=http://www.7176.com/Sections/Genre/Action/>动作</a> </span><span class="mn"><a href=http://www.7176.com/Sections/Genre/Adventure/>冒险</a> </span>
                <span class="mn"><a href=http://www.7176.com/Sections/Genre/fantasy/>奇幻</a> </span><span class="mn"><a href=http://www.7176.com/Sections/Genre/SCi-Fi/>科幻</a> </span></td></tr> 
                <tr bgcolor="#DFEFF6"><td><div align="right"><span class="STYLE2">地区：</span></div></td><td colspan=2 ><span class="mn"><a href=http://www.7176.com/Sections/Country/US/>美国</a> </span></td></tr> 
                <tr bgcolor="#EEF7FA"><td><div align="right"><span class="STYLE2">片长：</span></div></td><td colspan=2 ><span class="mn">131 分钟</span></td></tr> 
                <tr bgcolor="#DFEFF6"><td><div align="right"><span class="STYLE2">剧情简介：</span></div></td><td colspan=2><p style="line-height:160%">　　本片讲述Charles Xavier（Patrick Stewart饰）、Erik Lensher（Michael Fassbender饰）和Bobby Drake（Shawn Ashmore饰）受召集建立了X战警，他们的任务是保护他们的雷医和人类。一批魁伟的威胁物迅速出现，在童年时，他们被一个被称为哨兵（Sentinels）的巨型机器人毁灭了，魔种（Mutant）在这段时期已经消失。因此X战警为了拯救消逝的魔种而做出自己最大的努力。 </p></td></tr>
                 */

                #region Title标签的解析

                #region 到达电影页面时候的确认
                Regex rgTitleData = new Regex("<TITLE>(?<title>[^\"]*)</TITLE>", RegexOptions.IgnoreCase);
                // A page whose title doesn't contain 电影资料 counts as not found, and no field is
                // changed.
                Match titleMatch = rgTitleData.Match(moviePage);
                String pageTitle = titleMatch.Groups["title"].Value;
                if (!pageTitle.Contains("电影资料")) //判断获取的网站是否确实满足搜索要求
                {
                    Logger.ReportInfo("没有从 7176 找到指定的电影");
                    return false;
                }
                #endregion

                #region 电影中文名称 与 电影年份
                // The name stops at the first tag, so the year span inside the h1 is left out.
                rgTitleData = new Regex("<h1>(?<moviename>[^\"<]*)", RegexOptions.IgnoreCase);
                Match h1Match = rgTitleData.Match(moviePage);

                if (h1Match.Success)
                {
                    //字符串清理
                    string movieCnName = h1Match.Groups["moviename"].Value.Trim();

                    // Only a name containing Han characters replaces Name, so an English-only
                    // heading keeps the douban name. Example: "<h1>X战警：逆转未来  <span" gives
                    // "X战警：逆转未来" after Trim.
                    if (hasHanzi(movieCnName))
                    {
                        movieItem.Name = movieCnName;
                        Logger.ReportInfo("设置 7176 电影名: " + movieItem.Name);
                    }
                }

                //<h1>爱达荷州少年的异国情缘  <span class=hhh2>(1991)</span></h1>
                rgTitleData = new Regex("<span class=hhh2>\\((?<year>[^\"]*)\\)</span>", RegexOptions.IgnoreCase);
                Match yearMatch = rgTitleData.Match(moviePage);

                if (yearMatch.Success)
                {
                    //字符串清理
                    string movieYear = yearMatch.Groups["year"].Value.Trim();

                    if (!string.IsNullOrEmpty(movieYear)) //字符串不为空count>0
                    {
                        // int.Parse throws on text that isn't a plain number, which ends the
                        // method with false and skips every later field.
                        movieItem.ProductionYear = int.Parse(movieYear);
                        Logger.ReportInfo("设置 7176 年份: " + movieItem.ProductionYear.ToString());
                    }
                }

                #endregion
                #endregion                          

                #region 从页面上获得 片名
                string stringOriMovieName = "片 名：</span></div></td><td colspan=2><span class=mn>(?<oriname>[^\"]*)</span>";//获得 片名,但是区分不了年份相同的两个电影
                Regex rgOriName = new Regex(stringOriMovieName, RegexOptions.IgnoreCase);
                Match result_oriName = rgOriName.Match(moviePage);

                if (result_oriName.Success) //判断是否正确提取信息
                {
                    // The 片名 cell's text becomes SortName; the pattern needs this exact cell
                    // layout, spaces included.
                    string getOriMovieName = result_oriName.Groups["oriname"].Value.Trim();
                    if (!string.IsNullOrEmpty(getOriMovieName))
                    {
                        //获取原来的名称
                        movieItem.SortName = getOriMovieName;
                        Logger.ReportInfo("搜索到的电影英文名称: " + movieItem.SortName);
                        }

                }

                #endregion

                #region 从页面得到导演结果
                //www.7176.com/name/nm0001110/>布莱恩·辛格</a></td></tr>
                string strDirector =
                    "www.7176.com/name/(?<directorurl>[^.]*)>(?<directorfullname>[^.]*)</a><font";
                // The pattern takes a 7176 name link whose text is followed directly by
                // "</a><font", with no dot in the link tail or the text; [^.]* stops a match from
                // running across the dots of the next address. Every such link on the page is
                // added to Directors.
                Regex rdDirector = new Regex(strDirector, RegexOptions.IgnoreCase);
                Match directorMatch = rdDirector.Match(moviePage);
                if (directorMatch.Success)
                {
                    // Directors is replaced only when at least one link matched; otherwise earlier
                    // values stay.
                    movieItem.Directors = null;
                    movieItem.Directors= new List<string>();
                    while (directorMatch.Success)
                    {
                        string directorName = directorMatch.Groups["directorfullname"].Value;
                        string content;
                        {
                            #region 导演中文名
                            content = null;
                            // A name starting with two spaces is kept whole after Trim. Otherwise
                            // text with Han characters is cut at its first space, e.g. "布莱恩·辛格
                            // Bryan Singer" gives "布莱恩·辛格"; text without Han characters is kept
                            // whole.
                            if (directorName.StartsWith("  "))
                            {
                                content = directorName.Trim();//中文名加导演英文名
                            }
                            else
                            {
                                int firstBlank = directorName.Trim().IndexOf(" ");
                                if (hasHanzi(directorName))
                                {
                                    if (firstBlank == -1)
                                    {
                                        content = directorName.Trim();
                                    }
                                    else
                                    {
                                        content = directorName.Trim().Substring(0, firstBlank);//获取中文名
                                    }
                                }
                                else
                                {
                                    content = directorName.Trim();
                                }
                            }
                            #endregion
                            
                            #region 导演中文名添加
                            if (!string.IsNullOrEmpty(content))
                            {
                                // With slashes the first non-empty part is kept, e.g. "/罗根/金刚狼"
                                // gives "罗根"; if every part is empty, content stays as it was.
                                if (content.Contains("/"))
                                {
                                    string[] tidyPeople = content.Split('/');
                                    for (int m = 0; m < tidyPeople.Length; m++)
                                    {
                                        if (!string.IsNullOrEmpty(tidyPeople[m]))
                                        {
                                            content = tidyPeople[m];
                                            break;
                                        }
                                    }
                                }
                                movieItem.Directors.Add(content);
                            }
                            #endregion
                        }

                        // Advances even when nothing was added, so the loop ends after the last
                        // match.
                        directorMatch = directorMatch.NextMatch();
                    }
                }
                #endregion


                #region 从页面得到演员结果
                //www.7176.com/name/nm0000017/">休·杰克曼</a><font color=#098005> 饰&nbsp; 罗根/金刚狼 </font>
                String stractors= "<a href=(?<actorurl>[^.]*)>(?<actorfullname>[^.]*)</a> </td><td > ....</td><td>(?<rolename>[^.]*)</td></tr>";
                // The pattern expects a link, a cell of any four characters and a role cell in one
                // table row; the href, the name and the role may not contain a dot.
                Regex rdActors = new Regex(stractors, RegexOptions.IgnoreCase);
                Match actorMatch = rdActors.Match(moviePage);
                if (actorMatch.Success)
                {
                    // Actors is replaced only when at least one row matched; otherwise earlier
                    // actors stay.
                    movieItem.Actors = null;
                    movieItem.Actors=new List<Actor>();
                    while (actorMatch.Success)
                    {
                        string actorName = actorMatch.Groups["actorfullname"].Value;
                        string roleName = actorMatch.Groups["rolename"].Value.Trim();
                        {
                            #region 演员中文姓名
                            string content = null;
                            // One leading space is enough here, where directors need two.
                            if (actorName.StartsWith(" "))
                            {
                                content = actorName.Trim();
                            }
                            else
                            {
                                int firstBlank = actorName.Trim().IndexOf(" ");
                                if (hasHanzi(actorName))
                                {
                                    if (firstBlank == -1)
                                    { 
                                       content =  actorName.Trim(); 
                                        actorName.Trim(); 
                                    }
                                    else
                                    {
                                        // firstBlank comes from the trimmed string but is used on the
                                        // untrimmed one. The unassigned Trim and Substring calls
                                        // here and nearby have no effect.
                                        content = actorName.Substring(0, firstBlank).Trim();//获取中文名   
                                        actorName.Substring(firstBlank, (actorName.Length - firstBlank)).Trim();
                                    }
                                }
                                else
                                {
                                    content=actorName.Trim(); 
                                    actorName.Trim();
                                }
                                }
                            #endregion
                            
                            #region 演员中文姓名添加
                            if (!string.IsNullOrEmpty(content))
                            {
                            // 如果含有 / , 取第一个非空的演员名字
                               if(content.Contains("/"))
                            {
                              string[] actorNames = content.Split('/');
                              for (int m = 0; m < actorNames.Length; m++)
                                  {
                                     if (!string.IsNullOrEmpty(actorNames[m]))
                                        {
                                          content = actorNames[m];
                                             break;
                                         }
                                     }
                            }
                            movieItem.Actors.Add(new Actor() { Name = content, Role = roleName });
                            }
                            #endregion
                        }
                        actorMatch = actorMatch.NextMatch();
                    }
                }
                #endregion

                #region 从页面得到Genres类型结果，需要加入备用地区
                //http://www.7176.com/Sections/Genre/fantasy/">奇幻</a> </span>
                String strGenres = "Genre/(?<genretemp>[^.]*)>(?<genre>[^.]*)</a> ";
                Regex rdGenres = new Regex(strGenres, RegexOptions.IgnoreCase);
                Match genreMatch = rdGenres.Match(moviePage);
                if (genreMatch.Success)
                {
                    List<string> genres = new List<string>();
                    while (genreMatch.Success)
                    {
                        string getGenre = genreMatch.Groups["genre"].Value.Trim();

                        if (!string.IsNullOrEmpty(getGenre))
                        {
                            genres.Add(getGenre);
                        }
                        genreMatch = genreMatch.NextMatch();
                    }
                    // Genres is replaced whenever some link matched, even if every genre text was
                    // empty, which leaves an empty list.
                    movieItem.Genres = genres;
                }
                #endregion

                #region 从页面得到拍摄地区，需要加入备用地区
                String strGeo = "><a href=http://www.7176.com/Sections/Country/(?<countrytemp>[^.]*)>(?<country>[^.]*)</a> ";
                Regex rdGeo = new Regex(strGeo, RegexOptions.IgnoreCase);
                Match countryMatch = rdGeo.Match(moviePage);
                if (countryMatch.Success)
                {
                    // Only the first region link is used, added to Genres as one more entry, e.g.
                    // "美国" after the genre names.
                    string getCountry = countryMatch.Groups["country"].Value.Trim();
                    if (!string.IsNullOrEmpty(getCountry))
                    {
                        // The region is added to Genres, which starts empty if no genre matched.
                        if (movieItem.Genres == null)
                            movieItem.Genres = new List<string>();
                        movieItem.Genres.Add(getCountry);
                        Logger.ReportInfo("影片地区: " + getCountry);
                    }
                }
                #endregion

                #region 从页面得到IMDB评分
                String strImdb = "IMDb[^.]+src=\"(?<imdbratingimg>[^\"]*)\" ><b>(?<imdbrating>[^\"]*)/10</b>";
                Regex rdImdb = new Regex(strImdb, RegexOptions.IgnoreCase);
                Match rdImdbRating = rdImdb.Match(moviePage);
                if (rdImdbRating.Success)
                {
                    // The text before "/10" in the bold tag after the IMDb image becomes
                    // ImdbRating; text Convert.ToSingle can't read throws and the method returns
                    // false.
                    string imdbRating = rdImdbRating.Groups["imdbrating"].Value.Trim();
                    if (!string.IsNullOrEmpty(imdbRating))
                    {
                        movieItem.ImdbRating = System.Convert.ToSingle(imdbRating);
                        Logger.ReportInfo("iMDB 评分: " + movieItem.ImdbRating);
                    }
                }
                #endregion
                
                #region 从页面得到剧情介绍
                // Takes the text after the 剧情介绍 heading up to the last "<" before the first slash,
                // e.g. "abc<br>def</p>" gives "abc<br>def", which the replacements below turn into
                // "abcdef".
                String stroverview = "剧情介绍</h2><br>(?<overview>[^/]*)<";
                Regex rdOverview = new Regex(stroverview, RegexOptions.IgnoreCase);
                Match overviewMatch = rdOverview.Match(moviePage);
                if (overviewMatch.Success)
                {
                    string getOverview = overviewMatch.Groups["overview"].Value;
                    if (!string.IsNullOrEmpty(getOverview))
                    {
                        //去除里面的 html 语言, 只剩下文本简介
                        getOverview = getOverview.Replace("&nbsp;", " ");
                        // The &nbsp; and <br> replacements run before the newline collapsing.
                        // "#8226;" is the remainder of the &#8226; bullet entity.
                        getOverview = getOverview.Replace("<br>", "");
                        getOverview = getOverview.Replace("#8226;", "•");

                        movieItem.Overview = getOverview;
                        movieItem.Overview = movieItem.Overview.Replace("\n\n", "\n");
                        // "\r\n\r\n" holds no "\n\n", so the line above leaves it intact and this
                        // Replace still finds it.
                        movieItem.Overview = movieItem.Overview.Replace("\r\n\r\n", "\n");

                        Logger.ReportInfo("7176 剧情信息: " + getOverview);

                    }
                }

                #endregion
               // True once the title check passed, however many of the later patterns matched.
               return true;
            }

            catch
            {
                return false;
            }
        
        }

        /// <summary>
        /// Tests each character on its own against U+4E00 to U+9FA5 and stops at the first hit; an
        /// empty string gives false, and a null one throws.
        /// </summary>
        public static bool hasHanzi(string str)
        //判断字符串中是否有中文
        {
            for (int i = 0; i <str.Length; i++)
            {
                bool isHanzi = Regex.IsMatch(str.Substring(i, 1), "[\u4E00-\u9FA5]+");
                //汉字unicode编码的范围字符
                if (isHanzi) return true;
            }
            return false;
        }

        /// <summary>
        /// Makes up to two attempts, each with a 15-second timeout, and returns the first response
        /// that parses as XML. A parse error, WebException or IOException is logged and leads to
        /// the next attempt; any other exception ends both attempts at once. Null means no attempt
        /// succeeded.
        /// </summary>
        public static XmlDocument xmlFetch(String url)
        //获取XML格式返回的查询结果代码
        {
                try
                {
                        int retries = 0;
                        while (retries<2)
                        //第一次获取解析会有错误, 因此需要计数器判断, 第二次刷新的时候就能一次过
		                {
                            retries++;

                            try
                                {
                                    WebRequest httpRequest = WebRequest.Create(url);
                                    httpRequest.Timeout = 15000;  

                                    using (WebResponse dataSource = httpRequest.GetResponse())
                                    {
                                        using (StreamReader stream = new StreamReader(dataSource.GetResponseStream()))
                                        {
                                            try
                                            {
                                                System.Xml.XmlDocument doc = new XmlDocument();
                                                // With no resolver, loading doesn't fetch external
                                                // DTDs or entities the document refers to.
                                                doc.XmlResolver = null;
                                                string content = stream.ReadToEnd();
                                                doc.LoadXml(content);
                                                return doc;
                                            }
                                            catch (Exception ex)
                                            {
                                                Logger.ReportException("Error getting xml from plugin source",ex);
                                            }
                                            finally
                                            {
                                                // This finally runs after the return as well as
                                                // after a parse error, so the response is closed
                                                // either way, and a full garbage collection is
                                                // forced after each attempt.
                                                dataSource.Close();

                                                GC.Collect();
                                            }
                                        }
                                    }
                                }

                                catch (WebException ee)
                                {
                                    Logger.ReportWarning("Error requesting: "+url
                                        +"\n"+ee.ToString());
                                }
                                catch (IOException e3)
                                {
                                    Logger.ReportWarning("Error requesting: "+url
                                        +"\n" + e3.ToString());
                                }
                }
            }
                catch (Exception e2)
                {
                    Logger.ReportWarning("Failed to fetch url: "+url+"\n"+e2.ToString());
                }
            return null;
        } // xmlFetch

        /// <summary>
        /// Requests the page with a 60-second timeout and decodes it with readEncode. Every pass of
        /// the loop returns, the text on success and null on any exception, so a call makes one
        /// request.
        /// </summary>
        private string WebFetch(string url, Encoding readEncode)
        //请求网页, 并且返回页面内容的文本格式
        {
        int retries=0;
            Logger.ReportInfo("中文刮削器正在请求影视搜索结果: "+url);

            //首先获取小于两次以下的尝试
        while (retries < 2)
        {
            retries = retries + 1;
                try
                {
                    WebRequest httpRequest = WebRequest.Create(url);
                    httpRequest.Timeout = 60000;
                 
                   WebResponse response=httpRequest.GetResponse();

                   try
                   {
                        using (Stream responseStream = response.GetResponseStream())
                        {

                          StreamReader reader = new StreamReader(responseStream, readEncode);
                          return reader.ReadToEnd();
                        }
                   }
                   finally //检查是否消耗资源
                   {
                        // Closes the response even while ReadToEnd's result is being returned.
                        response.Close();
                   }

                }

                catch (Exception e)//错误处理
                {
                    Logger.ReportInfo("无法获取网页: "+ url, e);
                    return null;
                }

        }// end of progressive catch and while

            return null;
        }

        //正则的匹配源
        private static readonly Regex[] nameMatches = new [] {
            new Regex(@"(?<name>.*)\((?<year>\d{4})\)"),
            new Regex(@"(?<name>.*)")
        };

        /// <summary>
        /// Turns a file or folder name into a search term. A bracketed IMDb id wins outright;
        /// otherwise the name is cleaned and then either cut at release markers, for names carrying
        /// certain tags, or run through three patterns.
        /// </summary>
        public static string FindMovieName(string name)
        //获取影视名称
        {

            // Exactly seven digits are needed, e.g. "Inception [tt1375666]" returns "tt1375666",
            // which becomes the douban query; a bracketed eight-digit id doesn't match.
            Regex rg = new Regex(@"\[tt(?<mdb>\d{7})\]");
            Match match = rg.Match(name);

            if (match.Success)
            {
                return "tt" + match.Groups["mdb"].Value.Trim();
            }
            else
            {
                #region 清理文件名
                // Only this list is cut, and it runs after ToLower, so every entry is lower-case;
                // " bd" starts a word, so a title such as "abduction" is not cut.
                string[] strTitleCut = new string[]{"blu-ray","blu ray","bluray","hddvd","hd-dvd","hd dvd","dvd","vcd","720p","1080p","720i","hdtv"," bd"};
                // Tried in order, keeping the first success: a 【…】 run without whitespace, then
                // the text before a four-digit year in parentheses, then the whole string, which
                // always matches.
                Regex[] nameMatchesNew = new [] 
                {
                    new Regex(@"【(?<name>[^\s]*?)】"),    //例如 【终结者4】【高清版】
                    new Regex(@"(?<name>.*)\((?<year>\d{4})\)"),
                    new Regex(@"(?<name>.*)")
                 };//【华丽之约 Zardoz (1974)】【IMDb: 7.2】【豆瓣: 8.5】

                #region 垃圾字符的清理

                // Dots, underscores and colons become spaces; the double-space Replace runs once
                // and before the underscore step, so "a__b" ends as "a  b". The result is
                // lower-cased, which the later tag and marker tests rely on.
                name = name.Replace(".", " ");
                name = name.Replace("  ", " ");
                name = name.Replace("_", " ");
                name = name.Replace(":", " ");
                name = name.ToLower().Trim();
                #endregion

                #region 处理文件名
                //第二步解析, 预备替换的文件名处理, 把文件名转换为
                if ((name.Contains("silu"))|| (name.Contains("chd")) || (name.Contains("hdroad")))
                //如果提取的有效信息来自特定的收藏某 , 则按以下方式处理获得的文件名
                {
                    // Example: "10.05.21.zardoz.1974.bluray-chd" becomes "10 05 21 zardoz 1974
                    // bluray-chd"; cutting at "bluray" leaves "10 05 21 zardoz 1974 ", the "dd dd
                    // dd" prefix goes, giving "zardoz 1974", the year is dropped, and "zardoz" is
                    // returned.
                    for (int i = 0; i < strTitleCut.Length; i++)
                    {

                        if (name.Contains(strTitleCut[i]))
                        {
                            // Each marker cuts the name at its first occurrence, and later markers
                            // are tested on the shortened name.
                            name = name.Substring(0, name.IndexOf(strTitleCut[i]));
                            if (name.Length > 8)
                            {
                                // Only the first 8 characters are tested, so the date must start
                                // the name as three two-digit groups split by single spaces.
                                rg = new Regex(@"(?<a>\d{2}) (?<d>\d{2}) (?<f>\d{2})");
                                match = rg.Match(name.Substring(0, 8));
                                if (match.Success)
                                {
                                    name=name.Substring(8, (name.Length - 8)).Trim();
                                }
                            }

                            if (name.Length > 4)
                            {
                                rg = new Regex(@"(?<error>[^""]*) (?<f>\d{4}) ?$");
                                match = rg.Match(name);
                                if (match.Success)
                                {
                                    // The name ends with its year: drops the last 5 characters,
                                    // e.g. "zardoz 1974" becomes "zardoz".
                                    name = name.Substring(0, (name.Length - 5));
                                }
                            }
                        }//end if i

                    }// for i
                    return name.Trim();

                }//end of if silu chd
                #endregion
                #endregion
                #region 文件名的过滤器
                //第三步解析, 启动文件名过滤器

                foreach (Regex nameMatch in nameMatchesNew)
                {
                    // The last pattern matches any string, so match holds a success after the
                    // loop. Example: "【终结者4】【高清版】" gives "终结者4", and "zardoz (1974)" gives
                    // "zardoz" after Trim.
                    match = nameMatch.Match(name);
                    if (match.Success)
                    {
                        break;//获得成功的文件名之后, 跳出该循环
                    }
                }
                #endregion
                name = match.Groups["name"].Value.Trim();
                return  name.Trim();
            }

        } // end of FindMovieName

    }
}
