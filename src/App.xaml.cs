using System.Windows;

namespace MainDialog
{
    /// <summary>
    /// App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Created before the Introduction, so it stays the window whose closing ends the
            // program.
            MainWindow = new MainDialog.MainWindow();
            if (Introduction.GetDisplayCount() < 2)
            {
                new Introduction().ShowDialog();
            }
            MainWindow.Show();
        }
    }
}
