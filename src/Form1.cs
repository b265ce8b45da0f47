/*
 * Checks a web service for changed files, downloads them into the application folder and keeps a
 * local XML record of what it installed. On load, CheckNewFile compares each server MD5 with the
 * MD5s recorded in shuxing.xml and fills three parallel lists (name, MD5, mode) with the files to
 * fetch. After the user confirms, updateyes_button_Click walks those lists using the shared count
 * index. For each file it calls UpdateFile to append blocks to a temp file, then copies the file
 * into place and adds a record with WriteXML. The shared flag field links the download loop to the
 * start button and the tray menu: setting it to 1 during a download stops UpdateFile after its
 * current block and leaves the partial temp file for a later resume.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.XPath;
using System.Timers;
using MyService;


namespace client
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Passed as the last argument of every service call in this class.
        /// </summary>
        private string pass = "SERVICE_PASSWORD";
        /// <summary>
        /// Interval of 2000 ms; it is switched on while CheckNewFile runs and switched off when
        /// checking ends or an error is reported.
        /// </summary>
        private System.Timers.Timer timer1 = new System.Timers.Timer(2000);
        private ArrayList broswelist;           //文件的MD5列表
        private ArrayList oldnamelist;           //服务器文件名称(用于保存文件和对比MD5)
        private ArrayList broswemodellist;           //文件模式

        /// <summary>
        /// The lists on these three lines are parallel: index i of each describes the same file,
        /// and updateyes_button_Click reads all three at the same count.
        /// </summary>
        private ArrayList namelist;           //需要更新的文件名称列表(通过对比文件的MD5值)
        private ArrayList md5list;            //文件MD5列表(用于写XML时的参数)
        private ArrayList clientmodellist;           //同上(用于写XML时的参数)
        private ArrayList clientlist = new ArrayList();           //客户端的MD5列表
        /// <summary>
        /// 1 means the history tree is hidden and 0 means it is shown; information_button_Click
        /// flips it.
        /// </summary>
        private int informationclick = 1;         //判断历史纪录按钮被单击过的次数
        /// <summary>
        /// 1 means idle or paused and 0 means a download run is in progress; UpdateFile checks it
        /// after each block and updateyes_button_Click after each file.
        /// </summary>
        private int flag = 1;//表示开始
        /// <summary>
        /// Index into namelist of the file being fetched; it is never reset, so after a pause the
        /// next run resumes at the same file.
        /// </summary>
        private int count = 0;         //总文件数个数
        private long maxtime = 32000;         //连接时间
        /// <summary>
        /// Doubled on each WebException in CheckNewFile: starting at 2000 it goes 4000, 8000,
        /// 16000, 32000, so the check stops after at most four attempts.
        /// </summary>
        private long mysettime = 2000;         //显示时间
        //=============================================================================
        private ContextMenu downiconmenu;         //下载小图标的右击菜单



        public Form1()
        {

            // Keeps the timer off until CheckNewFile starts.
            timer1.Enabled = false;
            InitializeComponent();
            // Must run after InitializeComponent, because it configures the downicon created
            // there.
            InitializeDownloadIcon();//使下载图标倍单击隐藏时可以通过右击菜单呼出
        }
        //绑定右击菜单的图标
        public void InitializeDownloadIcon()
        {
            // The tray icon stays hidden until the window is minimized or hidden.
            downicon.Visible = false;
            downicon.Text = "纵横码自动更新程序，正在下载";
            MenuItem[] downiconm = new MenuItem[3];
            downiconm[0] = new MenuItem();
            // flag still has its initial value 1 here, so this item always reads "开始"; its text
            // never changes afterwards, while its handler starts or pauses depending on flag at
            // click time.
            if (flag == 1)
                downiconm[0].Text = "开始";
            else downiconm[0].Text = "暂停";
            downiconm[0].Click += new System.EventHandler(this.start_button_Click);
            downiconm[1] = new MenuItem();
            downiconm[1].Text = "显示";
            downiconm[1].Click += new System.EventHandler(this.ShowMainWindows);
            downiconm[2] = new MenuItem();
            downiconm[2].Text = "退出";
            downiconm[2].Click += new System.EventHandler(this.ExitProgram);
            downiconmenu = new ContextMenu(downiconm);
            downicon.ContextMenu = downiconmenu;
        }
        //检测是否有新文件

        private int CheckNewFile()
        {
            timer1.Enabled = true;

            // Only a WebException leads to another attempt; every other exception pushes mysettime
            // past maxtime, so the loop ends and 3 is returned.
            while (mysettime < maxtime)
            {

                try
                {
                    MyService.MyService download = new MyService.MyService();//建立服务连接
                    // With no record file, an empty FileInfo root is written so GetMD5 can load it
                    // and report no records, which makes every server file count as new.
                    if (File.Exists(Application.StartupPath + "\\shuxing.xml") == false)
                    {
                        //建立XML文件属性(建立MD值、源文件、目标文件属性)
                        //=====================================================
                        XmlDocument myxml = new XmlDocument();
                        myxml.LoadXml("<FileInfo></FileInfo>");
                        myxml.Save(Application.StartupPath + "\\shuxing.xml");
                        //=====================================================
                        md5list = new ArrayList(download.GetMD5(pass));
                        namelist = new ArrayList(download.GetName(pass));
                        clientmodellist = new ArrayList(download.GetModel(pass));
                    }
                    // The three server lists are read by the same index, so broswelist[i],
                    // oldnamelist[i] and broswemodellist[i] must describe the same file.
                    broswelist = new ArrayList(download.GetMD5(pass));
                    oldnamelist = new ArrayList(download.GetName(pass));
                    broswemodellist = new ArrayList(download.GetModel(pass));
                    //将原来的文件属性copy到新的文件列表
                    namelist = new ArrayList();
                    md5list = new ArrayList();
                    clientmodellist = new ArrayList();
                    //===========================================
                    GetMD5();
                    // "null" is GetMD5's marker for a record file with no entries; in that case
                    // the whole server list is offered for download.
                    if (((string)clientlist[0]) == "null")
                    {
                        md5list = new ArrayList(download.GetMD5(pass));
                        namelist = new ArrayList(download.GetName(pass));
                        clientmodellist = new ArrayList(download.GetModel(pass));
                        listBox1.Items.Clear();
                        listBox1.Visible = true;
                        for (int i = 0; i < namelist.Count; i++)
                        {
                            listBox1.Items.Add(namelist[i]);
                        }
                        return 0;
                    }

                    listBox1.Items.Clear();
                    // A server file is queued when its MD5 matches none of the recorded MD5s; the
                    // comparison uses only the hash, not the name. Example: server MD5s a, b, c
                    // and local a queue b and c.
                    for (int i = 0; i < broswelist.Count; i++)
                    {
                        int j;
                        for (j = 0; j < clientlist.Count; j++)
                        {
                            if ((string)broswelist[i] == (string)clientlist[j])
                                break;
                        }

                        if (j >= clientlist.Count)
                        {
                            namelist.Add(oldnamelist[i]);
                            md5list.Add(broswelist[i]);
                            clientmodellist.Add(broswemodellist[i]);
                            listBox1.Items.Add(oldnamelist[i]);
                        }
                    }
                    mysettime = 2000;
                    // Returns 1 when nothing differs and 0 when the queued names are shown in
                    // listBox1.
                    if (namelist.Count == 0)
                        return 1;
                    listBox1.Visible = true;
                    return 0;
                }
                catch (WebException)
                {
                    // Doubles the wait value and loops to try the service again.
                    mysettime *= 2;
                }
                catch (XmlException xml)
                {
                    MessageBox.Show(xml.Message);
                    timer1.Enabled = false;
                    // Setting mysettime past maxtime ends the loop, so the method returns 3 after
                    // the message.
                    mysettime = maxtime + 1;
                }
                catch (TimeoutException timeout)
                {
                    MessageBox.Show(timeout.Message);
                    timer1.Enabled = false;
                    mysettime = maxtime + 1;
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    timer1.Enabled = false;
                    mysettime = maxtime + 1;
                }
            }
            timer1.Enabled = false;
            return 3;
        }
        //显示窗口函数
        private void ShowMainWindows(Object sender, EventArgs e)
        {
            // Called from the tray menu's display item: restores the window and hides the tray
            // icon.
            Show();
            WindowState = FormWindowState.Normal;
            downicon.Visible = false;
        }
        //获取本地xml文件信息
        private void GetMD5()
        {
            // Fills clientlist with the recorded MD5s, or with the single value "null" when there
            // are no records.
            XmlDocument xmldoc = new XmlDocument();
            string path = Application.StartupPath + "\\shuxing.xml";
            xmldoc.Load(path);
            // FirstChild is taken to be the FileInfo root.
            XmlNode x = xmldoc.FirstChild;
            if (x.HasChildNodes)
            {
                for (int i = 0; i < x.ChildNodes.Count; i++)
                {

                    // ChildNodes[0] of each record is the md5 element, because WriteXML appends
                    // md5 first.
                    clientlist.Add(x.ChildNodes[i].ChildNodes[0].InnerText);
                }
            }
            else
            {
                clientlist.Add("null");
            }
        }
        //关闭和退出程序
        private void ExitProgram(object Sender, EventArgs e)
        {
            downicon.Visible = false;
            // Hides the tray icon and disposes the form's icon before asking the application to
            // exit.
            Icon.Dispose();
            Application.Exit();
        }
        //检测到有更新问是否更新Form_Load事件
        private void Form1_Load(object sender, EventArgs e)
        {
            // m is 0, 1 or 3 from CheckNewFile; the default branch handles 3.
            int m = CheckNewFile();
            switch (m)
            {
                case 0:
                    {
                        tishi_label.Text = "检测到有更新，请问是否更新？";
                        updateyes_button.Visible = true;
                        updateno_button.Visible = true;
                        break;
                    }
                case 1:
                    {
                        tishi_label.Text = "已是最新版本，无需更新！";
                        updateyes_button.Text = "确定";
                        updateno_button.Visible = true;
                        // Nothing to update, so the application is asked to exit without waiting
                        // for input.
                        Application.Exit();
                        break;
                    }
                default:
                    {
                        tishi_label.Text = "无法连接服务器，请查看网络是否连接！";
                        updateyes_button.Text = "确定";
                        updateno_button.Visible = true;
                        Application.Exit();
                        break;
                    }
            }
            // In every case except 0, the window is minimized, which makes ShowMyIcon hide it
            // behind the tray icon.
            if (m != 0)               //如果没有检测到更新就隐藏

            {
                WindowState = FormWindowState.Minimized;
            }

        }
        //图标鼠标左键双击事件
        private void downicon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Toggles between a shown, normal window and a hidden, minimized one with the tray
            // icon visible.
            if (this.WindowState == FormWindowState.Minimized)
            {

                this.Show();
                WindowState = FormWindowState.Normal;
                downicon.Visible = false;
            }
            else
            {

                this.Hide();
                WindowState = FormWindowState.Minimized;
                downicon.Visible = true;
            }
        }

        //下载新文件函数
        private void UpdateFile(long size, string name)

        {
            //下在速度加快(升级以后)
            int blocksize = 10240;
            //设置进度条属性
            //================================
            progressBar1.Value = 0;
            // The progress bar counts bytes: Maximum below is the server file size.
            progressBar1.Visible = true;
            tishi_label.Text = "共" + namelist.Count + "个文件，现在已下载" + count + "个，目前完成：0%";
            //==========================================
            MyService.MyService mywebservice = new MyService.MyService();//建立服务连接
            long filesize = mywebservice.GetSize(name, pass);//获取文件大小
            // The cast to int limits the progress range to files that fit in an int.
            progressBar1.Maximum = (int)filesize;
            DateTime before, after;
            before = DateTime.Now;
            // size is the byte offset to request from; a resume passes the length of the existing
            // temp file.
            byte[] myFile = mywebservice.DownloadFile(size, blocksize, name, pass);
            if (myFile != null)              //判断是否下载完毕
            {

                while (myFile != null)
                {
                    after = DateTime.Now;
                    TimeSpan TS = after.Subtract(before);
                    // TS.Seconds is only the seconds component of the time the last block took.
                    // The new size applies to the next request: fast blocks double it (10240,
                    // 20480, 40960…), and a block taking longer than three seconds sets it to
                    // 102400.
                    if (TS.Seconds > 3)
                        blocksize = 102400;
                    else blocksize *= 2;


                    // The temp file is reopened for each block and written at its end, so blocks
                    // append in order.
                    FileStream fs = new FileStream(PathInside(Path.GetTempPath(), name), FileMode.OpenOrCreate, FileAccess.Write);//在本地指定路径下建立文件
                    BinaryWriter w = new BinaryWriter(fs);
                    fs.Seek(0, SeekOrigin.End);//设置目标文件的定位指针到文件末尾
                    //文件下载
                    w.Write(myFile, 0, myFile.Length);
                    //目标文件大小
                    size = fs.Length;
                    //进度条显示
                    //=========================================================================
                    tishi_label.Text = "共" + namelist.Count + "个文件，正在下载第" + (count + 1) + "个，目前完成：" + size * 100 / filesize + "%";
                    // size is the file length after this block. Example: 51200 of 204800 bytes
                    // shows 25%.
                    progressBar1.Value = (int)size;
                    // DoEvents lets a pause click set flag before the check below.
                    Application.DoEvents();
                    //==========================================================================
                    //close
                    w.Close();
                    fs.Close();
                    //如果暂停则停止下载
                    if (flag == 1) break;
                    // The file is complete when its length on disk equals the server size;
                    // otherwise the next block is requested from the new length.
                    if (progressBar1.Value == progressBar1.Maximum)
                    {
                        myFile = null;
                    }
                    else
                    {
                        before = DateTime.Now;
                        myFile = mywebservice.DownloadFile(size, blocksize, name, pass);
                    }
                }
            }
        }
        //取得位于指定文件夹内的文件完整路径
        private static string PathInside(string baseDir, string name)
        {
            // Adds a trailing separator so a sibling folder such as Temp2 cannot pass the prefix
            // test for Temp.
            string basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(basePath, name));
            // Rejects names that resolve outside baseDir, ignoring case. Example: "..\x.dll" under
            // C:\Temp resolves to C:\x.dll and throws.
            if (!full.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("文件名无效：" + name);
            return full;
        }
        //写入本地XML文件
        private void WriteXML(string md5, string name, string model)
        {
            // Creates the record file with an empty root if it is missing, so the Load below has a
            // document to open.
            if (File.Exists(Application.StartupPath + "\\shuxing.xml") == false)
            {
                //建立XML文件属性(建立MD值、源文件、目标文件属性)
                //=====================================================
                XmlDocument newmyxml = new XmlDocument();
                newmyxml.LoadXml("<FileInfo></FileInfo>");
                newmyxml.Save(Application.StartupPath + "\\shuxing.xml");
                //=====================================================
            }
            //写入XML文件
            //*************************************************
            //1、读取XML原始属性
            XmlDocument myxml = new XmlDocument();
            myxml.Load(Application.StartupPath + "\\shuxing.xml");
            //2、获取节点列表
            XmlNode x1 = myxml.DocumentElement;
            //3、创建新节点
            XmlNode FileInfo = myxml.CreateElement("FileInfo");
            // The children are appended as md5, name, model; GetMD5 reads index 0 as the MD5 and
            // the history view reads index 1 as the name.
            XmlNode emd5 = myxml.CreateElement("md5");
            XmlNode ename = myxml.CreateElement("name");
            XmlNode emodel = myxml.CreateElement("model");
            //*************************************************
            XmlNode emd5value = myxml.CreateTextNode(md5);
            XmlNode enamevalue = myxml.CreateTextNode(name);
            XmlNode emodelvalue = myxml.CreateTextNode(model);
            //***************************
            emd5.AppendChild(emd5value);
            ename.AppendChild(enamevalue);
            emodel.AppendChild(emodelvalue);
            FileInfo.AppendChild(emd5);
            FileInfo.AppendChild(ename);
            FileInfo.AppendChild(emodel);
            // Each call appends one record under the root, so a file installed twice has two
            // records.
            x1.AppendChild(FileInfo);
            myxml.Save(Application.StartupPath + "\\shuxing.xml");
        }
        //更新文件函数
        private void updateyes_button_Click(object sender, EventArgs e)
        {
            listBox1.Visible = false;
            updateno_button.Visible = false;
            updateyes_button.Visible = false;
            start_button.Visible = true;
            start_button.Enabled = true;
            // A run starts only when idle or paused; setting flag to 0 marks it running.
            if (flag == 1)
            {
                flag = 0;
                // count is a field, so after a pause the loop resumes at the file it broke out on.
                for (; count < namelist.Count; count++)
                {
                    try
                    {
                        string tempName = PathInside(Path.GetTempPath(), (string)namelist[count]);
                        string targetName = PathInside(Application.StartupPath, (string)namelist[count]);
                        // An existing temp file is a partial download, and its length becomes the
                        // resume offset.
                        if (File.Exists(tempName) == true)//当前的文件已经下载了
                        {
                            FileStream newfs = new FileStream(tempName, FileMode.Open, FileAccess.Read);
                            long nowfilesize = newfs.Length;
                            newfs.Close();
                            UpdateFile(nowfilesize, (string)namelist[count]);
                            // flag is 1 after UpdateFile when the user paused; the file stays in
                            // temp and count is not advanced.
                            if (flag == 1)
                                break;
                            // Overwrites the installed file, then removes the temp copy and
                            // records the new MD5, so the next check treats the file as current.
                            File.Copy(tempName, targetName, true);
                            File.Delete(tempName);
                            WriteXML((string)md5list[count], (string)namelist[count], (string)clientmodellist[count]);
                        }
                        else//没有下载
                        {
                            UpdateFile(0, (string)namelist[count]);
                            if (flag == 1)
                                break;
                            File.Copy(tempName, targetName, true);
                            File.Delete(tempName);
                            WriteXML((string)md5list[count], (string)namelist[count], (string)clientmodellist[count]);
                        }
                        // Files whose mode is "run" are started after they are installed.
                        if ((string)clientmodellist[count] == "run")
                            Process.Start(targetName);
                    }
                    catch (WebException We)
                    {
                        // Any failure shows the message and ends the program; the current file is
                        // not recorded.
                        MessageBox.Show(We.Message);
                        timer1.Enabled = false;
                        mysettime = maxtime + 1;
                        ExitProgram(sender, e);
                        return;
                    }
                    catch (XmlException xml)
                    {
                        MessageBox.Show(xml.Message);
                        timer1.Enabled = false;
                        ExitProgram(sender, e);
                        return;
                    }
                    catch (TimeoutException timeout)
                    {
                        MessageBox.Show(timeout.Message);
                        timer1.Enabled = false;
                        ExitProgram(sender, e);
                        return;
                    }
                    catch (Exception E)
                    {
                        MessageBox.Show(E.Message);
                        timer1.Enabled = false;
                        ExitProgram(sender, e);
                        return;
                    }



                }
            }
            // flag still 0 here means the loop finished every queued file, so only the exit button
            // remains.
            if (flag == 0)
            {
                start_button.Visible = false;
                exit_button.Visible = true;
            }
        }
        //取消文件函数
        private void updateno_button_Click(object sender, EventArgs e)
        {
            ExitProgram(sender, e);
        }
        //退出按钮
        private void exit_button_Click(object sender, EventArgs e)
        {
            ExitProgram(sender, e);
        }

        //点击开始函数
        private void start_button_Click(object sender, EventArgs e)
        {

            // During a run, a click sets flag to 1 so UpdateFile stops after its current block;
            // when idle or paused, a click starts or resumes the run.
            if (flag == 0)
            {
                flag = 1;

            }
            else
            {

                updateyes_button_Click(sender, e);

            }
        }
        //历史记录函数
        private void information_button_Click(object sender, EventArgs e)
        {
            if (informationclick == 0)
            {
                // Shrinks the window and removes the tree built by the previous click.
                ClientSize = new System.Drawing.Size(385, 262);
                history.Dispose();
                Controls.Remove(history);
                informationclick = 1;
            }
            else
            {
                ClientSize = new System.Drawing.Size(385, 379);
                informationclick = 0;
                //***********************************
                history = new TreeView();
                history.Location = new System.Drawing.Point(21, 266);
                history.Name = "history";
                history.Size = new System.Drawing.Size(345, 97);
                history.TabIndex = 8;
                history.LineColor = System.Drawing.Color.Empty;
                this.Controls.Add(history);
                history.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                XmlDocument xmldoc = new XmlDocument();
                if (File.Exists(Application.StartupPath + "\\shuxing.xml"))
                {
                    xmldoc.Load(Application.StartupPath + "\\shuxing.xml");
                    XmlNode x = xmldoc.FirstChild;
                    if (xmldoc.FirstChild.HasChildNodes)
                    {

                        for (int i = 0; i < xmldoc.FirstChild.ChildNodes.Count; i++)
                        {
                            // Each record becomes a top-level node numbered from 1, with its MD5
                            // and file name as children.
                            TreeNode newnode = history.Nodes.Add((i + 1).ToString());
                            newnode = newnode.Nodes.Add("md5值:" + x.ChildNodes[i].ChildNodes[0].InnerText);
                            // Parent is the numbered node, so the name is added beside the MD5
                            // node rather than under it.
                            newnode = newnode.Parent.Nodes.Add("文件名称:" + x.ChildNodes[i].ChildNodes[1].InnerText);
                        }
                    }
                    else
                    {
                        history.Nodes.Add("无更新");
                    }
                }
                else
                {
                    history.Nodes.Add("无更新");
                }
            }
        }
        //窗口改变大小函数
        private void ShowMyIcon(object sender, EventArgs e)
        {
            // Minimizing hides the window and shows the tray icon; a double-click or the tray menu
            // brings it back.
            if (WindowState == FormWindowState.Minimized)
            {
                downicon.Visible = true;
                this.Hide();
            }
        }


        private void Form1_Deactivate(object sender, System.EventArgs e)
        {
        }




    }
}
