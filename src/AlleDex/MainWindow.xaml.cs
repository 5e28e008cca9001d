/*
 * Starts the application window: on load it lets only one instance run, checks that the library
 * and each language resource file exist beside the executable, and merges the dictionary for the
 * current culture. It then runs library initialisation on a BackgroundWorker. The worker first
 * reports progress so the loading page is shown on the window's thread, and on completion the main
 * page is shown; both pages get the same dictionary. Each step writes a line to a fixed log file
 * through DLL.Dll_WriteLogFileN using the shared Log buffer. Closing the window logs a closing
 * separator, uninitialises the library and releases the mutex.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;

using AlleDex.Loading_Page;
using AlleDex.Main_Page;

namespace AlleDex
{
  public partial class MainWindow : Window
  {
    /// <summary>
    /// Held from Window_Loaded until Window_Closed; stays null when another instance already owns
    /// the named mutex, so Window_Closed skips the release.
    /// </summary>
    private Mutex appMutex = null;

    /// <summary>
    /// Directory of the running executable; every library and language path is built from it.
    /// </summary>
    private string appPath = null;
    private StringBuilder LogPath = null;
    /// <summary>
    /// Reused buffer: each write clears it, appends one line and passes it to Dll_WriteLogFileN, so
    /// two writers at the same time would mix their text.
    /// </summary>
    private StringBuilder Log = null;

    /// <summary>
    /// Language dictionary for the culture, merged into the window's resources and handed to both
    /// pages.
    /// </summary>
    private ResourceDictionary dict = null;

    private BackgroundWorker backgroundWorker = null;

    public MainWindow()
    {
      this.InitializeComponent();
      // Registered before the window loads, so any exception left unhandled after this point is
      // written to the exception log.
      AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionEventHandler;
    }

    /// <summary>
    /// Static and with its own buffers, so it needs none of the window's fields to be set. Writes a
    /// separator, the exception text, a blank line and a closing separator; only the exception text
    /// is inside try, so a failure there still lets the closing lines be written.
    /// </summary>
    private static void UnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e)
    {
      string appdir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
      StringBuilder LogPath = new StringBuilder(@"C:\Windows\Log\AsDriverProc\AlleDex_Exception.log");
      StringBuilder Log = new StringBuilder(1024);

      Log.Clear();
      Log.Append("******************************************************************************************");
      DLL.Dll_WriteLogFileN(LogPath, Log, null, false);
      try
      {
        Log.Clear();
        Log.Append("Exception Code: " + e.ExceptionObject.ToString());
        DLL.Dll_WriteLogFileN(LogPath, Log, null, false);
      }
      catch { }

      Log.Clear();
      Log.Append("");
      DLL.Dll_WriteLogFileN(LogPath, Log, null, false);
      Log.Clear();
      Log.Append("******************************************************************************************");
      DLL.Dll_WriteLogFileN(LogPath, Log, null, false);
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      appPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
      LogPath = new StringBuilder(@"C:\Windows\Log\AsDriverProc\AlleDex.log");
      Log = new StringBuilder(1024);
      Log.Clear();
      Log.Append("******************************************************************************************");
      DLL.Dll_WriteLogFileN(LogPath, Log, null, false);

      bool NewMutex = false;
      // Asks for initial ownership; createdNew is false when the named mutex already exists,
      // meaning another instance is running. That instance never gained ownership, so it only
      // closes its handle and does not release.
      appMutex = new Mutex(true, "BRIVERIA Installation Wizard", out NewMutex);
      if (NewMutex == false)
      {
        appMutex.Close();
        appMutex = null;
        MessageBox.Show("BRIVERIA Installation Wizard already launched", "Error");
        Application.Current.Shutdown();
        return;
      }

      // Each required file is checked before anything is loaded, so a missing one ends the app
      // with a message box rather than an exception later when the dictionary Source is set.
      if (!File.Exists(appPath + @"\Lib\BriveriaDriverCD.dll"))
      {
        MessageBox.Show("Can not find DLL file", "Error");
        System.Windows.Application.Current.Shutdown();
        return;
      }
            
      if (!File.Exists(appPath + @"\Lib\Resources\Language.ARA.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.CHS.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.CHT.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.ENG.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.FRN.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.GER.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.ITN.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.JPN.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.KOR.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.POR.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.RUS.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      if (!File.Exists(appPath + @"\Lib\Resources\Language.SPA.xaml"))
      {
        MessageBox.Show("Can not find Language file", "Error");
        Application.Current.Shutdown();
        return;
      }
      // SetLanguageDictionary returns false when the chosen file yields no entries; no message is
      // shown, so the app just closes.
      if (!SetLanguageDictionary())
      {
        Application.Current.Shutdown();
        return;
      }

      // Reached only when every check passed; from here loading goes on asynchronously.
      StartInitialize();
    }

    /// <summary>
    /// Also runs after an early Shutdown from Window_Loaded, which is why the mutex is released
    /// only when non-null. ReleaseMutex must run on the thread that acquired it, which holds
    /// because both handlers run on the window's thread.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e)
    {
      Log.Clear();
      Log.Append("******************************************************************************************");
      DLL.Dll_WriteLogFileN(LogPath, Log, null, false);
      Log.Clear();
      Log.Append("");
      DLL.Dll_WriteLogFileN(LogPath, Log, null, false);

      DLL.Dll_UnInitialize();

      if (appMutex != null)
      {
        appMutex.ReleaseMutex();
        appMutex.Close();
      }
    }

    /// <summary>
    /// Chooses the file by exact culture name: "ko-KR" loads the KOR file, while "en-GB" or a
    /// neutral "ko" reach the default and load English. Setting Source reads the file at once, and
    /// an empty dictionary counts as failure and is not merged.
    /// </summary>
    private bool SetLanguageDictionary()
    {
      dict = new ResourceDictionary();
      string culture = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();

      Log.Clear();
      Log.Append("Language: " + culture);
      DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

      switch (culture)
      {
        case "ar-SA":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.ARA.xaml");
          break;
        case "zh-CN":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.CHS.xaml");
          break;
        case "zh-TW":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.CHT.xaml");
          break;
        case "en-US":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.ENG.xaml");
          break;
        case "fr-FR":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.FRN.xaml");
          break;
        case "de-DE":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.GER.xaml");
          break;
        case "it-IT":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.ITN.xaml");
          break;
        case "ja-JP":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.JPN.xaml");
          break;
        case "ko-KR":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.KOR.xaml");
          break;
        case "pt-BR":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.POR.xaml");
          break;
        case "ru-RU":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.RUS.xaml");
          break;
        case "es-ES":
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.SPA.xaml");
          break;
        default:
          dict.Source = new Uri(appPath + @"\Lib\Resources\Language.ENG.xaml");
          break;
      }

      if (dict.Count > 0)
      {
        this.Resources.MergedDictionaries.Add(dict);
      }
      else
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// DoWork (pLoading) runs on a pool thread. ProgressChanged (pLoadingPage) and
    /// RunWorkerCompleted (pMain) are raised on the window's thread because RunWorkerAsync is
    /// called from it, so their page navigation needs no Dispatcher.
    /// </summary>
    private void StartInitialize()
    {
      backgroundWorker = new BackgroundWorker();
      backgroundWorker.WorkerReportsProgress = true;
      backgroundWorker.DoWork += new DoWorkEventHandler(pLoading);
      backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(pLoadingPage);
      backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(pMain);
      backgroundWorker.RunWorkerAsync();
    }

    private void pLoadingPage(object sender, ProgressChangedEventArgs e)
    {
      // A buffer of its own: pLoading goes on logging into the window's buffer meanwhile.
      StringBuilder Log = new StringBuilder(1024);

      Log.Clear();
      Log.Append("Loading page");
      DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

      Loading_Page.Loading_Page loading_Page = new Loading_Page.Loading_Page(dict);
      Page.NavigationService.Navigate(loading_Page);
    }

    private void pLoading(object sender, DoWorkEventArgs e)
    {
      // Reported before the long call so the loading page appears while Dll_Initialize runs;
      // pLoadingPage does not read the value 100.
      backgroundWorker.ReportProgress(100);

      Log.Clear();
      Log.Append("Dll_Initialize Start");
      DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

      if (!DLL.Dll_Initialize())
      {
        Log.Clear();
        Log.Append("Dll_Initialize Failed");
        DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

        // The message and Shutdown are sent through the Dispatcher because this method runs on
        // the worker thread, and FindResource must run on the window's thread.
        this.Dispatcher.Invoke(new Action(() =>
        {
          MessageBox.Show((string)this.FindResource("NOTSUITABLE"), (string)this.FindResource("APNAME"), MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
          System.Windows.Application.Current.Shutdown();
        }));
        // Tells pMain that initialisation failed.
        e.Cancel = true;
      }

      // Also written after a failure, following the failure line.
      Log.Clear();
      Log.Append("Dll_Initialize Finish");
      DLL.Dll_WriteLogFileN(LogPath, Log, null, true);
    }

    private void pMain(object sender, RunWorkerCompletedEventArgs e)
    {
      // A failed Dll_Initialize has already shut the application down; an exception on the
      // worker goes on to the unhandled exception log. Neither opens the main page.
      if (e.Cancelled)
      {
        return;
      }
      if (e.Error != null)
      {
        // Rethrows on the window's thread while keeping the worker's original stack trace.
        ExceptionDispatchInfo.Capture(e.Error).Throw();
      }

      // The shared buffer is free to reuse here because the worker has finished.
      Log.Clear();
      Log.Append("Main page");
      DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

      Main_Page.Main_Page main_Page = new Main_Page.Main_Page(dict);
      Page.NavigationService.Navigate(main_Page);
    }
  }
}
