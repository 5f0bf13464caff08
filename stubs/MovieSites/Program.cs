// Stand-in for the douban, 7176 and TMDB sites, which can't be reached here: an HTTP server on
// 127.0.0.1 that the provider reaches through the proxy setting. It looks each asked-for movie up
// in movies.xml and renders the answer in the site's format from those facts.
//   mono MovieSites.exe PORT
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace MovieSites
{
    public class Server
    {
        static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        static readonly XNamespace OpenSearch = "http://a9.com/-/spec/opensearch/1.1/";
        static readonly XNamespace Db = "http://www.douban.com/xmlns/";

        readonly XElement[] movies;
        TcpListener listener;

        public Server(string dataFile)
        {
            movies = XDocument.Load(dataFile).Root.Elements("movie").ToArray();
        }

        public static void Main(string[] arguments)
        {
            Server server = new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "movies.xml"));
            Console.WriteLine("MovieSites: serving douban, 7176 and TMDB on 127.0.0.1:" + server.Start(int.Parse(arguments[0])));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1:port (0 takes a free one) and returns the port.</summary>
        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (SocketException)
            {
                // Stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>Reads one request in proxy form (GET http://host/path HTTP/1.1) and answers it.</summary>
        void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                string[] request = ReadLine(stream).Split(' ');
                while (ReadLine(stream).Length > 0)
                {
                    // The headers are not needed: the request line holds the whole address.
                }

                string status = "404 Not Found", contentType = "text/plain; charset=utf-8";
                byte[] body = Encoding.UTF8.GetBytes("Not found");
                Uri url;
                if (request.Length == 3 && Uri.TryCreate(request[1], UriKind.Absolute, out url))
                {
                    if (Answer(url, ref contentType, ref body))
                        status = "200 OK";
                }

                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + contentType
                    + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b != -1 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r')
                    line.Append((char)b);
            }
            return line.ToString();
        }

        /// <summary>Renders the page the site gives for the address; false for an address no site has.</summary>
        bool Answer(Uri url, ref string contentType, ref byte[] body)
        {
            string[] path = url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            switch (url.Host)
            {
                case "api.douban.com":
                    if (url.AbsolutePath != "/movie/subjects")
                        return false;
                    contentType = "application/atom+xml; charset=utf-8";
                    body = Encoding.UTF8.GetBytes(DoubanSearch(HttpUtility.ParseQueryString(url.Query, Encoding.UTF8)["q"] ?? ""));
                    return true;
                case "movie.douban.com":
                    XElement photos = path.Length == 3 && path[0] == "subject" && path[2] == "photos" ? Find("douban", path[1]) : null;
                    if (photos == null)
                        return false;
                    contentType = "text/html; charset=utf-8";
                    body = Encoding.UTF8.GetBytes(DoubanStills(photos));
                    return true;
                case "www.7176.com":
                    if (path.Length != 2 || path[0] != "title")
                        return false;
                    contentType = "text/html; charset=gb2312";
                    body = Encoding.GetEncoding("GB2312").GetBytes(Page7176(Find("imdb", path[1])));
                    return true;
                case "api.themoviedb.org":
                    if (path.Length != 6 || path[1] != "Movie.imdbLookup" || path[3] != "xml")
                        return false;
                    contentType = "text/xml; charset=utf-8";
                    body = Encoding.UTF8.GetBytes(TmdbLookup(Find("imdb", path[5])));
                    return true;
                default:
                    return false;
            }
        }

        XElement Find(string attribute, string value)
        {
            return movies.FirstOrDefault(m => string.Equals((string)m.Attribute(attribute), value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>An Atom feed with one entry for the first film whose titles or IMDb id match the term.</summary>
        string DoubanSearch(string term)
        {
            XElement movie = movies.FirstOrDefault(m => new[] { (string)m.Element("title"), (string)m.Element("original"), (string)m.Attribute("imdb") }
                .Any(name => string.Equals(name, term.Trim(), StringComparison.OrdinalIgnoreCase)));
            XElement feed = new XElement(Atom + "feed",
                new XAttribute(XNamespace.Xmlns + "opensearch", OpenSearch), new XAttribute(XNamespace.Xmlns + "db", Db),
                new XElement(OpenSearch + "startIndex", 1),
                new XElement(OpenSearch + "itemsPerPage", 1),
                new XElement(OpenSearch + "totalResults", movie == null ? 0 : 1));
            if (movie != null)
            {
                string id = (string)movie.Attribute("douban");
                feed.Add(new XElement(Atom + "entry",
                    new XElement(Atom + "id", "http://api.douban.com/movie/subjects/" + id),
                    new XElement(Atom + "title", (string)movie.Element("title")),
                    Link("self", "http://api.douban.com/movie/subjects/" + id),
                    Link("alternate", "http://movie.douban.com/subject/" + id + "/"),
                    Link("image", (string)movie.Element("cover")),
                    Attribute("name", "alt_title", (string)movie.Element("original")),
                    Attribute("name", "imdb", "http://www.imdb.com/title/" + (string)movie.Attribute("imdb")),
                    Attribute("lang", "zh_CN", (string)movie.Element("title")),
                    Attribute("lang", "en", (string)movie.Element("original")),
                    Attribute("name", "year", (string)movie.Attribute("year")),
                    new XElement(Atom + "summary", (string)movie.Element("summary"))));
            }
            return new XDeclaration("1.0", "UTF-8", null) + Environment.NewLine + feed;
        }

        static XElement Link(string rel, string href)
        {
            return new XElement(Atom + "link", new XAttribute("rel", rel), new XAttribute("href", href));
        }

        static XElement Attribute(string kind, string name, string value)
        {
            return new XElement(Db + "attribute", new XAttribute(kind, name), value);
        }

        /// <summary>The stills page: a cover block and a WIDTHxHEIGHT<span>(SIZEk)</span> prop block per still.</summary>
        static string DoubanStills(XElement movie)
        {
            StringBuilder page = new StringBuilder("<html><head><title>" + (string)movie.Element("title") + " 的剧照</title></head><body>\n<h1>剧照</h1>\n");
            foreach (XElement still in movie.Elements("still"))
            {
                string id = (string)still.Attribute("id");
                page.Append("<div class=\"cover\"><a href=\"http://movie.douban.com/photos/photo/" + id + "/\"><img src=\"http://img3.douban.com/view/photo/thumb/public/p"
                    + id + ".jpg\" /></a></div>\n<div class=\"prop\">" + (string)still.Attribute("width") + "x" + (string)still.Attribute("height")
                    + "<span>(" + (string)still.Attribute("size") + "k)</span></div>\n");
            }
            return page.Append("</body></html>\n").ToString();
        }

        /// <summary>The 7176 film page; a film it doesn't know gets a page that is no film page.</summary>
        static string Page7176(XElement movie)
        {
            if (movie == null)
                return "<html><head><title>没有找到这部电影 - 7176电影网</title></head><body><p>没有找到这部电影。</p></body></html>\n";

            StringBuilder page = new StringBuilder();
            page.Append("<html><head><title>《" + (string)movie.Element("title") + "》(" + (string)movie.Attribute("year")
                + ")电影资料_剧情简介_演职员表 - 7176电影网</title></head><body>\n");
            page.Append("<h1>" + (string)movie.Element("title") + "  <span class=hhh2>(" + (string)movie.Attribute("year") + ")</span></h1>\n<table>\n");
            page.Append(Row("片 名", "<span class=mn>" + (string)movie.Element("original") + "</span>"));
            foreach (XElement director in movie.Elements("director"))
            {
                page.Append(Row("导演", "<a href=http://www.7176.com/name/" + (string)director.Attribute("id") + "/>" + (string)director + " "
                    + (string)director.Attribute("original") + "</a><font color=#098005> 导演 </font>"));
            }
            page.Append("</table>\n<h2>演员表</h2>\n<table>\n");
            foreach (XElement actor in movie.Elements("actor"))
            {
                page.Append("<tr><td><a href=/name/" + (string)actor.Attribute("id") + "/>" + (string)actor + " " + (string)actor.Attribute("original")
                    + "</a> </td><td > ... </td><td>" + (string)actor.Attribute("role") + "</td></tr>\n");
            }
            page.Append("</table>\n<table>\n");
            page.Append(Row("类型", string.Concat(movie.Elements("genre").Select(genre =>
                "<span class=\"mn\"><a href=http://www.7176.com/Sections/Genre/" + (string)genre.Attribute("code") + "/>" + (string)genre + "</a> </span>"))));
            XElement region = movie.Element("region");
            page.Append(Row("地区", "<span class=\"mn\"><a href=http://www.7176.com/Sections/Country/" + (string)region.Attribute("code") + "/>" + (string)region + "</a> </span>"));
            page.Append(Row("IMDb评分", "<img src=\"http://www.7176.com/images/imdb.gif\" ><b>" + (string)movie.Element("rating") + "/10</b>"));
            page.Append("</table>\n");
            if (movie.Element("plot") != null)
                page.Append("<h2>剧情介绍</h2><br>" + (string)movie.Element("plot") + "</p>\n");
            return page.Append("</body></html>\n").ToString();
        }

        static string Row(string label, string cell)
        {
            return "<tr bgcolor=\"#DFEFF6\"><td><div align=\"right\"><span class=\"STYLE2\">" + label + "：</span></div></td><td colspan=2>" + cell + "</td></tr>\n";
        }

        /// <summary>TMDB's imdbLookup answer; a film it doesn't know gives results with no movie.</summary>
        static string TmdbLookup(XElement movie)
        {
            XElement results = new XElement("SearchResults");
            if (movie != null)
            {
                results.Add(new XElement("movie",
                    new XElement("original_name", (string)movie.Element("original")),
                    new XElement("name", (string)movie.Element("original")),
                    new XElement("imdb_id", (string)movie.Attribute("imdb")),
                    new XElement("certification", (string)movie.Element("certification")),
                    new XElement("overview", (string)movie.Element("overview")),
                    new XElement("released", (string)movie.Element("released")),
                    new XElement("runtime", (string)movie.Element("runtime")),
                    new XElement("images",
                        new XElement("image", new XAttribute("type", "poster"), new XAttribute("size", "original"), new XAttribute("url", (string)movie.Element("poster"))),
                        movie.Elements("backdrop").Select(backdrop =>
                            new XElement("image", new XAttribute("type", "backdrop"), new XAttribute("size", "original"), new XAttribute("url", backdrop.Value)))),
                    new XElement("cast", movie.Elements("writer").Select(writer =>
                        new XElement("person", new XAttribute("job", "Author"), new XCData(" " + writer.Value + " "))))));
            }
            return new XDeclaration("1.0", "UTF-8", null) + Environment.NewLine + results;
        }
    }
}
