// Stand-in for the data site that the deck builder downloads from (its URLs are in src/), which can't be reached here.
// A small HTTP server on the given port: the program reaches it through http_proxy=http://127.0.0.1:PORT.
// It serves /data/itemdata.js and /data/shipdata.js from the data folder beside it, a blank JPEG for
// /img/banner/<ship id>.jpg, a blank PNG for /img/deck/it<type>.png and sit<type>.png, and 404 for anything else.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

namespace ダメージ計算機改二
{
    public class SiteStub
    {
        static string DataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");

        static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("SiteStub listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            new Thread(() => { while (true) Serve(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        static void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body = null;
            if (Regex.IsMatch(path, @"^/data/(item|ship)data\.js$")) body = File.ReadAllBytes(Path.Combine(DataFolder, Path.GetFileName(path)));
            else if (Regex.IsMatch(path, @"^/img/banner/\w+\.jpg$")) body = BlankImage(160, 40, ImageFormat.Jpeg);
            else if (Regex.IsMatch(path, @"^/img/deck/s?it\d+\.png$")) body = BlankImage(40, 40, ImageFormat.Png);

            if (body == null) context.Response.StatusCode = 404;
            else context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static byte[] BlankImage(int width, int height, ImageFormat format)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.LightGray);
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }
    }
}
