/*
 * Drives the real Form1 against the UpdateServer process. SetUp makes a fresh served folder and a
 * timer that closes message boxes. Serve writes list.txt and starts the server, and Start creates
 * the form, whose load step runs the update check. Tests press buttons or tray items through
 * Form1's private fields, then check the files, shuxing.xml, the label and whether the form was
 * disposed.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using client;
using Microsoft.CSharp;
using NUnit.Framework;

namespace tests
{
    //用真正的 Form1 和 stubs/UpdateServer 替身测试客户端的每项工作
    [TestFixture]
    public class Form1Test
    {
        /// <summary>
        /// These are the files a test may leave in the startup folder or, as a partial download, in
        /// the temp folder. SetUp deletes each of them from both places, so one test's output
        /// cannot satisfy the next.
        /// </summary>
        private static readonly string[] names = { "b.txt", "big.bin", "run.exe", "shuxing.xml", "started.txt" };
        private string served;
        private Process server;
        private string message;
        private System.Windows.Forms.Timer closer;

        /// <summary>
        /// Runs NUnit's console runner on this same assembly, so the tests start as a plain
        /// executable whose exit code is the runner's result.
        /// </summary>
        static int Main()
        {
            return NUnit.ConsoleRunner.Runner.Main(new string[] { Assembly.GetExecutingAssembly().Location, "-nologo", "-noresult" });
        }

        [SetUp]
        public void SetUp()
        {
            foreach (string name in names)
            {
                File.Delete(Path.Combine(Application.StartupPath, name));
                File.Delete(Path.Combine(Path.GetTempPath(), name));
            }
            // Served sits inside a new GUID folder, so TearDown's delete of the parent also
            // removes files placed beside served, such as ../x.txt.
            served = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "served");
            Directory.CreateDirectory(served);
            File.WriteAllText(Path.Combine(served, "a.txt"), "a");
            File.WriteAllText(Path.Combine(served, "b.txt"), "b");
            byte[] big = new byte[300000];
            // A fixed seed gives the same 300000 bytes on every run.
            new Random(1).NextBytes(big);
            File.WriteAllBytes(Path.Combine(served, "big.bin"), big);
            //取走前一测试中 Application.Exit() 留下的退出消息，否则下一个消息框会立刻返回
            Application.DoEvents();
            //关闭程序弹出的消息框，记下其内容
            message = null;
            closer = new System.Windows.Forms.Timer();
            closer.Interval = 50;
            // A Windows Forms timer ticks on the UI thread, even inside a message box's modal
            // loop. That is how a box opened during a click gets closed, so the click can return.
            // Each tick closes at most one box.
            closer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms)
                {
                    if (!(box is Form1))
                    {
                        message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        box.Close();
                        return;
                    }
                }
            };
            closer.Start();
        }

        [TearDown]
        public void TearDown()
        {
            closer.Dispose();
            if (server != null)
            {
                server.Kill();
                // Waiting for the exit frees the port before the next test's Serve starts another
                // server.
                server.WaitForExit();
                server = null;
            }
            Directory.Delete(Path.GetDirectoryName(served), true);
        }

        //启动替身，list.txt 的每行为“文件名 模式”
        private void Serve(params string[] list)
        {
            File.WriteAllLines(Path.Combine(served, "list.txt"), list);
            // UpdateServer.exe is run by mono from the startup folder. The served path is quoted
            // so that spaces keep it one argument.
            server = Process.Start(new ProcessStartInfo("mono", "UpdateServer.exe \"" + served + "\"") { UseShellExecute = false, WorkingDirectory = Application.StartupPath });
            int port = new Uri(new MyService.MyService().Url).Port;
            // Tries to connect up to 100 times, 100 ms apart, for about ten seconds. If the server
            // never answers, Serve returns anyway and the test fails later.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("localhost", port).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        //像程序那样建立窗体，再像托盘菜单“显示”那样显示它
        private Form1 Start()
        {
            Form1 form = new Form1();
            try
            {
                form.Show();
            }
            catch (ObjectDisposedException)
            {
                return form;   //Form1_Load 中 Application.Exit() 已关闭窗体
            }
            // The first Show ran Form1_Load, which hid the form to the tray; this Show and the
            // Normal state bring it back.
            form.Show();
            form.WindowState = FormWindowState.Normal;
            return form;
        }

        private static T Get<T>(Form1 form, string name)
        {
            // A wrong field name makes GetField return null, so the cast call throws
            // NullReferenceException.
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private static void Click(Form1 form, string button)
        {
            // PerformClick runs the handler synchronously, so the work it starts is finished when
            // Click returns.
            Get<Button>(form, button).PerformClick();
        }

        private static void ClickMenu(Form1 form, string text)
        {
            foreach (MenuItem item in Get<NotifyIcon>(form, "downicon").ContextMenu.MenuItems)
                if (item.Text == text)
                    item.PerformClick();
        }

        //在 shuxing.xml 中记下 a.txt 现在的 MD5
        private static void RecordA()
        {
            // The server's GetMD5 returns one hash per list line in order, so [0] is the first
            // listed file, a.txt here. The server must already be running.
            File.WriteAllText(Path.Combine(Application.StartupPath, "shuxing.xml"), "<FileInfo><FileInfo><md5>" + new MyService.MyService().GetMD5("")[0] + "</md5><name>a.txt</name><model>data</model></FileInfo></FileInfo>");
        }

        private static string Label(Form1 form)
        {
            return Get<Label>(form, "tishi_label").Text;
        }

        [Test]
        public void CheckListsOnlyChangedFiles()
        {
            // Only a.txt's hash is recorded, so b.txt alone counts as changed.
            Serve("a.txt data", "b.txt data");
            RecordA();
            Form1 form = Start();
            Assert.AreEqual(new string[] { "b.txt" }, Get<ListBox>(form, "listBox1").Items);
            Assert.AreEqual("检测到有更新，请问是否更新？", Label(form));
            Assert.IsTrue(Get<Button>(form, "updateyes_button").Visible);
        }

        [Test]
        public void CheckUpToDateEnds()
        {
            Serve("a.txt data");
            RecordA();
            Form1 form = Start();
            Assert.AreEqual("已是最新版本，无需更新！", Label(form));
            Assert.IsTrue(form.IsDisposed);
        }

        [Test]
        public void CheckUnreachableEnds()
        {
            // Serve is not called, so nothing listens on the proxy's port.
            Form1 form = Start();
            Assert.AreEqual("无法连接服务器，请查看网络是否连接！", Label(form));
            Assert.IsTrue(form.IsDisposed);
        }

        [Test]
        public void DownloadInstallsRecordsAndRuns()
        {
            CompilerParameters options = new CompilerParameters();
            options.GenerateExecutable = true;
            options.OutputAssembly = Path.Combine(served, "run.exe");
            // Compiles a program that creates started.txt next to itself; the run mode should
            // start it from the startup folder.
            new CSharpCodeProvider().CompileAssemblyFromSource(options, "class P { static void Main() { System.IO.File.WriteAllText(System.AppDomain.CurrentDomain.BaseDirectory + \"/started.txt\", \"\"); } }");
            Serve("big.bin data", "run.exe run");
            Form1 form = Start();
            Click(form, "updateyes_button");
            foreach (string name in new string[] { "big.bin", "run.exe" })
                Assert.AreEqual(File.ReadAllBytes(Path.Combine(served, name)), File.ReadAllBytes(Path.Combine(Application.StartupPath, name)));
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(Application.StartupPath, "shuxing.xml"));
            // InnerText joins md5, name and model, giving run.exe's hash (second list line, hence
            // [1]) followed by "run.exerun".
            Assert.AreEqual(new MyService.MyService().GetMD5("")[1] + "run.exerun", xml.DocumentElement.ChildNodes[1].InnerText);
            Assert.IsTrue(Get<Button>(form, "exit_button").Visible);
            // Polls for about ten seconds, because the started program may finish after the click
            // returns.
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(Application.StartupPath, "started.txt")); i++)
                Thread.Sleep(100);
            Assert.IsTrue(File.Exists(Path.Combine(Application.StartupPath, "started.txt")));
        }

        [Test]
        public void DownloadErrorStopsTheRest()
        {
            Serve("a.txt data", "b.txt data");
            Form1 form = Start();
            // With a.txt deleted after the check, its download fails on the server and the client
            // shows a message box.
            File.Delete(Path.Combine(served, "a.txt"));
            Click(form, "updateyes_button");
            Assert.IsNotNull(message);
            Assert.IsFalse(File.Exists(Path.Combine(Application.StartupPath, "b.txt")));
            Assert.IsTrue(form.IsDisposed);
        }

        [Test]
        public void PauseKeepsPartFileAndResumeFinishes()
        {
            Serve("big.bin data");
            Form1 form = Start();
            // This timer can tick only while the download started by the next click lets the UI
            // thread process messages. It presses start_button to pause.
            System.Windows.Forms.Timer pause = new System.Windows.Forms.Timer();
            pause.Interval = 1;
            pause.Tick += delegate { pause.Stop(); Click(form, "start_button"); };
            pause.Start();
            Click(form, "updateyes_button");
            // The partial file stays in the temp folder under the same name, non-empty and shorter
            // than 300000 bytes.
            long part = new FileInfo(Path.Combine(Path.GetTempPath(), "big.bin")).Length;
            Assert.That(part > 0 && part < 300000);
            Assert.IsFalse(File.Exists(Path.Combine(Application.StartupPath, "big.bin")));
            ClickMenu(form, "开始");
            Assert.AreEqual(File.ReadAllBytes(Path.Combine(served, "big.bin")), File.ReadAllBytes(Path.Combine(Application.StartupPath, "big.bin")));
        }

        [Test]
        public void HistoryShowsRecordsAndCloses()
        {
            Serve("a.txt data");
            Form1 form = Start();
            Click(form, "information_button");
            // SetUp deleted shuxing.xml, so the history holds only the "无更新" node.
            Assert.AreEqual("无更新", Get<TreeView>(form, "history").Nodes[0].Text);
            Click(form, "information_button");
            Assert.IsFalse(form.Controls.Contains(Get<TreeView>(form, "history")));
            RecordA();
            Click(form, "information_button");
            TreeNode record = Get<TreeView>(form, "history").Nodes[0];
            Assert.AreEqual("1", record.Text);
            Assert.AreEqual("md5值:" + new MyService.MyService().GetMD5("")[0], record.Nodes[0].Text);
            Assert.AreEqual("文件名称:a.txt", record.Nodes[1].Text);
        }

        [Test]
        public void CancelRemovesIconAndEnds()
        {
            Serve("a.txt data");
            Form1 form = Start();
            NotifyIcon icon = Get<NotifyIcon>(form, "downicon");
            Assert.IsTrue(icon.Visible);
            Click(form, "updateno_button");
            Assert.IsFalse(icon.Visible);
            Assert.IsTrue(form.IsDisposed);
        }

        [Test]
        public void TrayHidesAndShows()
        {
            Serve("a.txt data");
            Form1 form = new Form1();
            form.Show();   //窗体以最小化启动，ShowMyIcon 把它藏入托盘
            NotifyIcon icon = Get<NotifyIcon>(form, "downicon");
            Assert.IsFalse(form.Visible);
            Assert.IsTrue(icon.Visible);
            ClickMenu(form, "显示");
            Assert.IsTrue(form.Visible);
            Assert.IsFalse(icon.Visible);
            //Mono 在此读不到隐藏窗体的最小化状态，双击只走隐藏的一支
            typeof(NotifyIcon).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(icon, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
            Assert.IsFalse(form.Visible);
            Assert.IsTrue(icon.Visible);
        }

        [Test]
        public void NameOutsideFolderIsRefused()
        {
            // x.txt goes into the GUID folder above served, where TearDown removes it.
            File.WriteAllText(Path.Combine(served, "../x.txt"), "x");
            Serve("../x.txt data");
            Form1 form = Start();
            Click(form, "updateyes_button");
            StringAssert.StartsWith("文件名无效", message);
            Assert.IsFalse(File.Exists(Path.Combine(Application.StartupPath, "../x.txt")));
            Assert.IsFalse(File.Exists(Path.Combine(Path.GetTempPath(), "../x.txt")));
            Assert.IsTrue(form.IsDisposed);
        }

        [Test]
        public void UnreadableShuxingXmlShowsMessage()
        {
            Serve("a.txt data");
            // This shuxing.xml has no closing tag, so it cannot be parsed.
            File.WriteAllText(Path.Combine(Application.StartupPath, "shuxing.xml"), "<FileInfo>");
            Form1 form = Start();
            Assert.IsNotNull(message);
            Assert.IsTrue(form.IsDisposed);
        }
    }
}
