// 替身(stand-in)：代替本项目没有的更新 Web 服务(MyService)。
// 用 HttpListener 在 localhost 上回答客户端代理发来的五个 SOAP 1.1 调用，
// 提供命令行所给文件夹中的文件；该文件夹中的 list.txt 每行为“文件名 空格 模式”。
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace UpdateServer
{
    /// <summary>
    /// Answers the five SOAP calls of the MyService proxy through HttpListener on localhost, one
    /// request at a time, serving files from the folder given as the first argument. Each request
    /// rereads list.txt. GetName, GetModel and GetMD5 ignore pass and return one entry per list
    /// line, in order. A call that throws is answered with status 500.
    /// </summary>
    class Program
    {
        private const string Prefix = "http://localhost:8090/";   //与客户端设置 client_MyService_MyService 一致
        private const string Ns = "http://tempuri.org/";
        private static string folder;

        static void Main(string[] args)
        {
            folder = Path.GetFullPath(args[0]);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(Prefix);
            listener.Start();
            Console.WriteLine("serving " + folder + " at " + Prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        //读出请求中的方法和参数，写出回答
        private static void Answer(HttpListenerContext context)
        {
            XmlDocument request = new XmlDocument();
            request.Load(context.Request.InputStream);
            XmlElement call = (XmlElement)request.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].FirstChild;
            string method = call.LocalName;

            context.Response.ContentType = "text/xml; charset=utf-8";
            XmlWriter w = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) });
            w.WriteStartElement("soap", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
            w.WriteStartElement("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/");
            w.WriteStartElement(method + "Response", Ns);
            string[][] list = ReadList();
            switch (method)
            {
                case "GetName":
                case "GetModel":
                case "GetMD5":
                    w.WriteStartElement(method + "Result", Ns);
                    foreach (string[] item in list)
                        w.WriteElementString("string", Ns, method == "GetName" ? item[0] : method == "GetModel" ? item[1] : MD5Of(item[0]));
                    w.WriteEndElement();
                    break;
                case "GetSize":
                    w.WriteElementString(method + "Result", Ns, new FileInfo(PathOf(Argument(call, "name"))).Length.ToString());
                    break;
                case "DownloadFile":
                    byte[] bytes = File.ReadAllBytes(PathOf(Argument(call, "name")));
                    long size = long.Parse(Argument(call, "size"));
                    int blocksize = int.Parse(Argument(call, "blocksize"));
                    if (size < bytes.Length)
                        w.WriteElementString(method + "Result", Ns, Convert.ToBase64String(bytes, (int)size, (int)Math.Min(blocksize, bytes.Length - size)));
                    break;
                default:
                    throw new ArgumentException("unknown method " + method);
            }
            w.WriteEndDocument();
            w.Close();
        }

        private static string Argument(XmlElement call, string name)
        {
            return call.GetElementsByTagName(name, Ns)[0].InnerText;
        }

        private static string PathOf(string name)
        {
            return Path.Combine(folder, name);
        }

        //list.txt：每行“文件名 模式”，文件名可含空格
        private static string[][] ReadList()
        {
            string[] lines = File.ReadAllLines(PathOf("list.txt"));
            string[][] list = new string[lines.Length][];
            for (int i = 0; i < lines.Length; i++)
            {
                int space = lines[i].TrimEnd().LastIndexOf(' ');
                list[i] = new string[] { lines[i].Substring(0, space), lines[i].Substring(space + 1).Trim() };
            }
            return list;
        }

        private static string MD5Of(string name)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(PathOf(name)))).Replace("-", "");
        }
    }
}
