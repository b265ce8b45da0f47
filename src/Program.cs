/*
 * Starts the updater form only when no other instance holds the named mutex "CkcUpdate"; a second
 * launch returns at once.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace client
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            //声明互斥体
            bool tag;
            // tag is true only when this call created the mutex and so owns it.
            Mutex m = new Mutex(true, "CkcUpdate", out tag);

            if (tag)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1());
                m.ReleaseMutex();
            }
        }
    }
}
