/*
 * Boots the Windows Forms app: turns on visual styles, sets the process-wide certificate
 * validation callback to a MainWindow method, then runs MainWindow until it closes.
 */
using System;
using Microsoft.SharePoint.Client;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;

namespace GetSPInfo
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Assigned before Run, so it is already in place when the window makes any request.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = MainWindow.OnRemoteCertificateValidationCallback;
            Application.Run(new MainWindow());
        }
    }
}
