/*
 * Shows the items read from the native DLL, lets the user filter them by catalog and mark which to
 * install, then installs the marked ones one at a time and ends with a power prompt or an exit.
 * The static Button_State and Button_Last_State strings hold the last button pressed. The select
 * all, check and install buttons set them and then run Button_Select_Refresh,
 * Button_Catalog_Refresh, InsertItemToListView and Reset_Select_Status in that order, the catalog
 * buttons run only the middle two, and CheckBox_Click runs Reset_Select_Status first. Installing
 * is a loop driven by events: StartInstalling runs InstallItemWork on a BackgroundWorker for the
 * row at iItems, InstallItemProgressBar starts and stops a DispatcherTimer that animates that row,
 * and NextInstallItemWork advances iItems and either starts the next run or ends the session.
 * Selections live in list and are copied to the DLL with Dll_SetCheckBox.
 */
namespace AlleDex.Main_Page
{
	using System.Resources;
	using System.Windows.Input;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows.Controls.Primitives;
	using System.ComponentModel;
	using System.Linq;
	using System.Threading;
	using System.Windows.Threading;
	using System.Text;
	using System;

	using AlleDex.ListView_Property_Update;
	using AlleDex.Main_Property_Update;

	/// <summary>
	/// Interaction logic for Main_Page.xaml
	/// </summary>
	public partial class Main_Page : Page
	{
		/// <summary>
		/// LogPath names the file for every log call; Log and Function are scratch buffers cleared
		/// and refilled before each call, so a log line holds only the text appended just before
		/// it. The worker thread in InstallItemWork writes into the same buffers.
		/// </summary>
		private StringBuilder LogPath = new StringBuilder(@"C:\Windows\Log\ElriZa\AlleDex.log");
		private StringBuilder Log = new StringBuilder(1024);
		private StringBuilder Function = new StringBuilder(1024);

		/// <summary>
		/// Data context of Progress_Bar; NextInstallItemWork writes the overall count and
		/// percentage into it and Button_Install_Click makes it visible.
		/// </summary>
		Main_Property_Update main_property_update = new Main_Property_Update();
		/// <summary>
		/// The rows shown in List_View, rebuilt from list by InsertItemToListView; during an
		/// install iItems is a position in this collection, not in list.
		/// </summary>
		ObservableCollection<ListView_Property_Update> listview_property_updates = new ObservableCollection<ListView_Property_Update>();

		/// <summary>
		/// The items read from the DLL in the constructor, in DLL order. Rows and checkboxes refer
		/// back to it by position, and an item is changed by reading it out, changing the copy and
		/// writing it back at the same position.
		/// </summary>
		List<ItemInfo.ITEM_INFO> list = new List<ItemInfo.ITEM_INFO>();

		/// <summary>
		/// Values stored in Button_State. Button_CheckBox_State lasts only until
		/// Button_Catalog_Refresh puts the previous state back, and Button_Unknown_State is the
		/// state before any button is pressed.
		/// </summary>
		const string Button_Install_State = "Button_Install";
		const string Button_Cancel_State = "Button_Cancel";
		const string Button_Select_All_State = "Button_Select_All";
		const string Button_Driver_Check_State = "Button_Driver_Check";
		const string Button_Driver_State = "Button_Driver";
		const string Button_Application_Check_State = "Button_Application_Check";
		const string Button_Application_State = "Button_Application";
		const string Button_Arrow_State = "Button_Arrow";
		const string Button_Multimedia_Entertainment_State = "Button_Multimedia_Entertainment";
		const string Button_System_Tool_State = "Button_System_Tool";
		const string Button_Network_State = "Button_Network";
		const string Button_Backup_Restore_State = "Button_Backup_Restore";
		const string Button_Safty_Protection_State = "Button_Safty_Protection";
		const string Button_Word_Processing_State = "Button_Word_Processing";
		const string Button_Unknown_State = "Button_Unknown";
		const string Button_CheckBox_State = "Button_CheckBox";

		/// <summary>
		/// Static, so these survive from one Main_Page instance to the next; the constructor sets
		/// both back to Unknown for that reason.
		/// </summary>
		static string Button_Last_State = Button_Unknown_State;
		static string Button_State = Button_Unknown_State;

		/// <summary>
		/// Toggled by the arrow button; when true, Button_Catalog_Refresh collapses the six
		/// category buttons.
		/// </summary>
		static bool Button_Hidden = false;

		/// <summary>
		/// Shown state of the select all button and the driver and application check buttons.
		/// Button_Select_Refresh keeps select all equal to driver and application both being true,
		/// and Reset_Select_Status recomputes the other two from list.
		/// </summary>
		static bool Select_All_Item = true;
		static bool Select_All_Driver = true;
		static bool Select_All_Application = true;

		/// <summary>
		/// Set by InsertItemToListView in the Unknown state when a kind has no uninstalled items;
		/// the default branch of Button_Select_Refresh then greys the matching button out. Nothing
		/// in this page sets them back to false.
		/// </summary>
		static bool Disable_Select_All_Item = false;
		static bool Disable_Select_All_Driver = false;
		static bool Disable_Select_All_Application = false;

		/// <summary>
		/// IsInstalling gates the close and cancel prompts and
		/// ItemContainerGenerator_StatusChanged; IsContinue, read from the DLL at start, marks a
		/// run that picks up an earlier install; IsReboot holds the DLL's reboot answer after the
		/// latest item.
		/// </summary>
		static bool IsInstalling = false;
		static bool IsContinue = false;
		static bool IsReboot = false;

		/// <summary>
		/// Install counters: iSelectItems is how many items are to be installed, iItems the row now
		/// being installed, iInstallItems the rows finished in this run and iFailedItem the leading
		/// failed rows skipped in a continued run.
		/// </summary>
		int iSelectItems;
		int iItems;
		int iInstallItems;
		int iFailedItem;
		
		/// <summary>
		/// The worker runs one item per RunWorkerAsync call; the timer ticks on the UI thread and
		/// moves the current row's progress bar while the item installs.
		/// </summary>
		BackgroundWorker backgroundWorker = new BackgroundWorker();
		DispatcherTimer timer = new DispatcherTimer();

		/// <summary>
		/// Builds the page and, when the DLL says an earlier install is to be continued, starts
		/// installing at once. dict is merged into the page's resources, so its keys are visible to
		/// FindResource.
		/// </summary>
		public Main_Page(ResourceDictionary dict)
		{
			Log.Clear();
			Log.Append("Main page initialize");
			Function.Clear();
			Function.Append("Main_Page");
			// Each log line is written by filling Log and Function and passing them with LogPath
			// to Dll_WriteLogFileN; some calls pass null in place of Function.
			DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

			InitializeComponent();
			this.Resources.MergedDictionaries.Add(dict);

			// Lets AutoScroll move to the current row once List_View has generated its row
			// containers; the handler does nothing unless IsInstalling is set.
			List_View.ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGenerator_StatusChanged);

			Progress_Bar.DataContext = main_property_update;

			// Copies the DLL's items into list at positions 0 to iCount - 1; with a count of zero
			// or less, list stays empty and the page shows no rows.
			int iCount = DLL.Dll_GetVectorSize();

			if (iCount > 0)
			{
				for (int i = 0; i < iCount; i++)
				{
					ItemInfo.ITEM_INFO item_info = new ItemInfo.ITEM_INFO();

					DLL.Dll_GetItemInfo(i, ref item_info);
					list.Add(item_info);
				}
			}

			// With both states at Unknown, this first Button_Select_Refresh takes its default
			// branch, and Button_Catalog_Refresh draws every category button with its normal
			// image.
			Button_Last_State = Button_Unknown_State;
			Button_State = Button_Unknown_State;
			Button_Select_Refresh();
			Button_Catalog_Refresh();

			// The list is filled before the second refresh because InsertItemToListView, under
			// Unknown, sets the Disable flags that the default branch of Button_Select_Refresh
			// reads.
			InsertItemToListView();

			Button_Select_Refresh();
			// Sets the driver and application flags and the totals from list; the buttons show
			// these flags only at the next Button_Select_Refresh.
			Reset_Select_Status();

			// Read after the view is built, because Button_Install_Click below works from the rows
			// InsertItemToListView makes.
			IsContinue = DLL.Dll_GetIsContinue();

			if (IsContinue)
			{
				Log.Clear();
				Log.Append("Continue installing");
				Function.Clear();
				Function.Append("Main_Page");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				// Called with null sender and args, which Button_Install_Click does not read.
				// Invoke from the UI thread runs the delegate straight away, so installing starts
				// before the constructor returns.
				Dispatcher.Invoke(() =>
				{
					Button_Install_Click(null, null);
				});
			}
		}

		/// <summary>
		/// Counts what is to be installed, narrows the view to it, asks for confirmation outside a
		/// continued run, locks the page and starts the first item.
		/// </summary>
		public void Button_Install_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Install_Click");
			Function.Clear();
			Function.Append("Button_Install_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

			iSelectItems = 0;
			iItems = 0;
			iInstallItems = 0;
			iFailedItem = 0;

			// A normal run counts selected items not yet installed; a continued run counts
			// selected items not marked failed, installed ones included. E.g. selected items A
			// (installed), B (failed) and C: a normal run counts B and C, a continued run counts A
			// and C, giving 2 either way.
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].bIsSelected)
				{
					if (IsContinue || !list[i].bIsInstalled)
					{
						if (IsContinue && list[i].bIsInstallFailed)
						{
						}
						else
						{
							iSelectItems++;
						}
					}
				}
			}

			// Nothing to install: warn and return before any state or view changes.
			if (iSelectItems < 1)
			{
				Log.Clear();
				Log.Append("Select Items < 1");
				Function.Clear();
				Function.Append("Button_Install_Click");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				MessageBox.Show(FindResource("CHOOSEONE").ToString(), FindResource("APNAME").ToString(), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
				return;
			}

			{
				// Switching to the Install state makes InsertItemToListView list the rows to be
				// installed; these rows stay in view even if the user answers No below.
				Button_Last_State = Button_State;
				Button_State = Button_Install_State;
				Button_Select_Refresh();
				Button_Catalog_Refresh();

				InsertItemToListView();

				Reset_Select_Status();
			}

			// In a continued run the || short-circuits, so no question is shown.
			if (IsContinue || MessageBoxResult.Yes == MessageBox.Show(FindResource("INSTALLNOW").ToString(), FindResource("APNAME").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
			{
				Log.Clear();
				Log.Append("MessageBoxResult.Yes");
				Function.Clear();
				Function.Append("Button_Install_Click");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				{
					Log.Clear();
					Log.Append("Install Items");
					Function.Clear();
					Function.Append("Button_Install_Click");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					// From here the close and cancel buttons ask before quitting, and row
					// container events drive AutoScroll.
					IsInstalling = true;

					// Every selection and catalog button is disabled; nothing in this page enables
					// them again.
					Button_Install.IsEnabled = false;
					Button_Select_All.IsEnabled = false;
					Button_Driver_Check.IsEnabled = false;
					Button_Driver.IsEnabled = false;
					Button_Application_Check.IsEnabled = false;
					Button_Application.IsEnabled = false;
					Button_Arrow.IsEnabled = false;
					Button_Multimedia_Entertainment.IsEnabled = false;
					Button_System_Tool.IsEnabled = false;
					Button_Network.IsEnabled = false;
					Button_Backup_Restore.IsEnabled = false;
					Button_Safty_Protection.IsEnabled = false;
					Button_Word_Processing.IsEnabled = false;

					// The list is disabled so rows can't be checked or clicked; InstallItemWork
					// and AutoScroll enable it only for the moment they select and focus the
					// current row.
					List_View.IsEnabled = false;
					List_View.SelectedIndex = -1;

					// The overall bar counts finished items: its maximum is iSelectItems and
					// NextInstallItemWork sets its value to iInstallItems.
					Progress_Bar.progressBar.Maximum = iSelectItems;
					main_property_update.Main_ProgressBar_Visibility = Visibility.Visible;

					// A continued run skips leading rows already marked failed, which it did not
					// count, counting them in iFailedItem so the end test in NextInstallItemWork
					// still lands on the last row; a normal run installs failed rows again. Only a
					// run of failed rows at the start is skipped. Each row's tag is used as an
					// index into list.
					while (IsContinue && list[listview_property_updates[iItems].ListView_Tag].bIsInstallFailed)
					{
						Log.Clear();
						Log.Append("Install failed items");
						Function.Clear();
						Function.Append("Button_Install_Click");
						DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

						Log.Clear();
						Log.Append("Item = " + iItems);
						Function.Clear();
						Function.Append("Button_Install_Click");
						DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

						Log.Clear();
						Log.Append("Name:" + list[listview_property_updates[iItems].ListView_Tag].wszDisplayName);
						Function.Clear();
						Function.Append("Button_Install_Click");
						DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

						iFailedItem += 1;
						iItems += 1;
					}

					// iItems now points at the first row to install.
					StartInstalling();
				}
			}
			else
			{
				// The page stays in the Install state with the narrowed view, and IsInstalling
				// stays false.
				Log.Clear();
				Log.Append("MessageBoxResult.No");
				Function.Clear();
				Function.Append("NextInstallItemWork");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);
			}
		}

		/// <summary>
		/// Starts InstallItemWork for the row at iItems. It runs from Button_Install_Click and
		/// again from NextInstallItemWork after each item, so each handler is removed before being
		/// added: removing a delegate for the same method and target drops the earlier one, leaving
		/// one subscription each however often this runs.
		/// </summary>
		void StartInstalling()
		{
			// CancelAsync only sets the worker's cancellation request; it does not wait for the
			// worker to stop.
			if (backgroundWorker.IsBusy)
			{
				backgroundWorker.CancelAsync();
			}
			
			backgroundWorker.WorkerSupportsCancellation = true;
			backgroundWorker.WorkerReportsProgress = true;

			backgroundWorker.ProgressChanged -= new ProgressChangedEventHandler(InstallItemProgressBar);
			backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(InstallItemProgressBar);

			backgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(NextInstallItemWork);
			backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(NextInstallItemWork);

			backgroundWorker.DoWork -= new DoWorkEventHandler(InstallItemWork);
			backgroundWorker.DoWork += new DoWorkEventHandler(InstallItemWork);
			
			backgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Runs on the worker thread for one row: marks it installing, has the UI thread select and
		/// focus it, installs the row's item through the DLL and sets the row's status from the
		/// result.
		/// </summary>
		void InstallItemWork(object sender, DoWorkEventArgs e)
		{
			Log.Clear();
			Log.Append("InstallItemWork");
			Function.Clear();
			Function.Append("InstallItemWork");
			DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

			// Resets the row's bar and shows it before the timer starts moving it.
			listview_property_updates[iItems].ListView_ProgressBar_Value = 0;
			listview_property_updates[iItems].ListView_ProgressBar_Visibility = Visibility.Visible;
			listview_property_updates[iItems].ListView_Status = FindResource("INSTALLING").ToString();

			Log.Clear();
			Log.Append(listview_property_updates[iItems].ListView_Status);
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			// Invoke blocks this thread until the UI thread has run the selection, so the row is
			// selected before installing begins.
			this.Dispatcher.Invoke(new Action(() =>
			{
				Log.Clear();
				Log.Append("Set ListView item focus");
				Function.Clear();
				Function.Append("InstallItemWork");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				Log.Clear();
				Log.Append("Item = " + iItems);
				Function.Clear();
				Function.Append("InstallItemWork");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				if (iItems < List_View.Items.Count)
				{
					// A disabled element can't take focus, so the list is enabled just around the
					// selection and focus and disabled again after.
					List_View.IsEnabled = true;

					List_View.SelectedIndex = iItems;
					List_View.ScrollIntoView(List_View.Items[iItems]);
					// If the row's container has not been generated yet this returns null;
					// AutoScroll, queued when containers are generated, tries again.
					ListViewItem item = List_View.ItemContainerGenerator.ContainerFromItem(List_View.Items[iItems]) as ListViewItem;
					if (item != null)
					{
						Log.Clear();
						Log.Append("Item != null");
						Function.Clear();
						Function.Append("InstallItemWork");
						DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);
						item.Focus();
					}
					else
					{
						Log.Clear();
						Log.Append("Item == null");
						Function.Clear();
						Function.Append("InstallItemWork");
						DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);
					}
					List_View.IsEnabled = false;
				}
			}));

			// Progress 0 reaches InstallItemProgressBar on the UI thread and starts the row
			// animation; progress 100 below stops it.
			backgroundWorker.ReportProgress(0);

			// Blocks this thread until the DLL finishes the item; the row's ListView_Tag is
			// passed, the same value used elsewhere as a position in list.
			bool bFlag = DLL.Dll_InstallItems(listview_property_updates[iItems].ListView_Tag);
			IsReboot = DLL.Dll_GetIsReboot();

			backgroundWorker.ReportProgress(100);

			listview_property_updates[iItems].ListView_ProgressBar_Value = 0;
			listview_property_updates[iItems].ListView_ProgressBar_Visibility = Visibility.Hidden;

			// A reboot request wins over the result: the row shows the reboot status whether bFlag
			// is true or false, and NextInstallItemWork then shuts the application down.
			if (IsReboot)
			{
				Log.Clear();
				Log.Append("Need Reboot");
				Function.Clear();
				Function.Append("InstallItemWork");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				Log.Clear();
				Log.Append("Item = " + iItems);
				Function.Clear();
				Function.Append("InstallItemWork");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				listview_property_updates[iItems].ListView_Status = FindResource("REBOOT").ToString();

				Log.Clear();
				Log.Append(listview_property_updates[iItems].ListView_Status);
				DLL.Dll_WriteLogFileN(LogPath, Log, null, true);
			}
			else
			{
				if (bFlag)
				{
					Log.Clear();
					Log.Append("Success");
					Function.Clear();
					Function.Append("InstallItemWork");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					Log.Clear();
					Log.Append("Item = " + iItems);
					Function.Clear();
					Function.Append("InstallItemWork");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					listview_property_updates[iItems].ListView_Status = FindResource("DONE").ToString();

					Log.Clear();
					Log.Append(listview_property_updates[iItems].ListView_Status);
					DLL.Dll_WriteLogFileN(LogPath, Log, null, true);
				}
				else
				{
					Log.Clear();
					Log.Append("Failed");
					Function.Clear();
					Function.Append("InstallItemWork");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					Log.Clear();
					Log.Append("Item = " + iItems);
					Function.Clear();
					Function.Append("InstallItemWork");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					listview_property_updates[iItems].ListView_Status = FindResource("FAILED").ToString();
					
					Log.Clear();
					Log.Append(listview_property_updates[iItems].ListView_Status);
					DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

					// The desktop image for a failed item is named from its ItemNumber, e.g.
					// ItemNumber 12 gives "ElriZa_Item_12.jpg".
					System.Text.StringBuilder lpPath = new StringBuilder("ElriZa_Item_" + list[listview_property_updates[iItems].ListView_Tag].ItemNumber + ".jpg");
					DLL.Dll_SnapshotDesktop(lpPath);
				}
			}

			// Holds the worker one more second, so the row's final status stays on screen that
			// long before the completed event moves to the next row.
			Thread.Sleep(1000);
		}

		/// <summary>
		/// Runs on the UI thread for each ReportProgress call from InstallItemWork: 0 starts the
		/// row timer and 100 stops it; any other value is only logged.
		/// </summary>
		void InstallItemProgressBar(object sender, ProgressChangedEventArgs e)
		{
			// Buffers of its own: the worker goes on logging into the page's buffers meanwhile.
			StringBuilder Log = new StringBuilder(1024);
			StringBuilder Function = new StringBuilder(1024);

			Log.Clear();
			Log.Append("InstallItemProgressBar");
			Function.Clear();
			Function.Append("InstallItemProgressBar");
			DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

			// The same DispatcherTimer serves every row: it stops at one item's 100 and starts
			// again at the next item's 0.
			if (e.ProgressPercentage == 0)
			{
				Log.Clear();
				Log.Append("ProgressPercentage = 0");
				Function.Clear();
				Function.Append("InstallItemProgressBar");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				Log.Clear();
				Log.Append("Item = " + iItems);
				Function.Clear();
				Function.Append("InstallItemProgressBar");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				// Limits the number of times a timer is raised
				timer.Tick -= new EventHandler(ListView_ProgressBar_Tick);
				timer.Tick += new EventHandler(ListView_ProgressBar_Tick);

				// Condition is one second
				timer.Interval = new TimeSpan(0, 0, 1);

				timer.Start();
			}

			if (e.ProgressPercentage == 100)
			{
				Log.Clear();
				Log.Append("ProgressPercentage = 100");
				Function.Clear();
				Function.Append("InstallItemProgressBar");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				Log.Clear();
				Log.Append("Item = " + iItems);
				Function.Clear();
				Function.Append("InstallItemProgressBar");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				// Stopping leaves the bar where it was; InstallItemWork then sets it to 0 and
				// hides it.
				timer.Stop();
			}
		}

		/// <summary>
		/// Runs on the UI thread after each InstallItemWork finishes, and either shuts down, asks
		/// about the power call or starts the next row.
		/// </summary>
		void NextInstallItemWork(object sender, RunWorkerCompletedEventArgs e)
		{
			Log.Clear();
			Log.Append("NextInstallItemWork");
			Function.Clear();
			Function.Append("NextInstallItemWork");
			DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

			// The worker has just set IsReboot from the DLL; the application exits here, without
			// the final prompt and without installing the remaining rows.
			if (IsReboot)
			{
				Log.Clear();
				Log.Append("Reboot system");
				Function.Clear();
				Function.Append("NextInstallItemWork");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

				Application.Current.Shutdown();
			}
			else
			{
				// Moves to the next row and counts the finished one; iItems also includes the
				// skipped failed rows, iInstallItems does not.
				iItems += 1;
				iInstallItems += 1;

				main_property_update.Main_ProgressBar_Value = iInstallItems;
				// Integer division rounds down, e.g. 1 of 3 finished shows 33 %. iSelectItems is
				// at least 1 here because Button_Install_Click returns when it is 0.
				main_property_update.Main_ProgressBar_Percentage = (iInstallItems * 100) / iSelectItems + " %";

				// iItems covers skipped and installed rows together, so the last row is done when
				// it equals their sum. E.g. two leading failed rows skipped and two to install:
				// iItems starts at 2, becomes 3 then 4, and 4 == 2 + 2 ends the loop.
				if (iItems == iSelectItems + iFailedItem)
				{
					Log.Clear();
					Log.Append("Last item");
					Function.Clear();
					Function.Append("NextInstallItemWork");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					if (MessageBoxResult.Yes == MessageBox.Show(FindResource("REBOOTMESSAGE").ToString(), FindResource("APNAME").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
					{
						Log.Clear();
						Log.Append("MessageBoxResult.Yes");
						Function.Clear();
						Function.Append("NextInstallItemWork");
						DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

						// Answering Yes hands over to the DLL's power call with false; the
						// application is not shut down in this branch.
						DLL.Dll_SystemPower(false);
					}
					else
					{
						Log.Clear();
						Log.Append("MessageBoxResult.No");
						Function.Clear();
						Function.Append("NextInstallItemWork");
						DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

						// Answering No closes the application without the power call.
						Application.Current.Shutdown();
					}
				}
				else
				{
					// Starts the worker again for the row iItems now points at.
					StartInstalling();
				}
			}
		}

		/// <summary>
		/// Adds 5 each second and wraps at 100: from 0 it takes 20 ticks to reach 100, and the next
		/// tick sets 0, so one sweep lasts about 21 seconds.
		/// </summary>
		void ListView_ProgressBar_Tick(object sender, EventArgs e)
		{
			if (listview_property_updates[iItems].ListView_ProgressBar_Value >= 100)
			{
				listview_property_updates[iItems].ListView_ProgressBar_Value = 0;
			}
			else
			{
				listview_property_updates[iItems].ListView_ProgressBar_Value += 5;
			}
		}

		/// <summary>
		/// Drags the host window when the page's rectangle is pressed. Any exception, such as a
		/// host window that is not a MainWindow or DragMove called without the left button down, is
		/// swallowed.
		/// </summary>
		private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				MainWindow mainWindow = (MainWindow)Window.GetWindow(this);
				mainWindow.DragMove();
			}
			catch {}
		}
		
		private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
		{
			// Outside an install, container changes from filtering and scrolling are ignored.
			if (IsInstalling == false)
			{
				return;
			}

			if (this.List_View.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
			{
				// Input priority is below layout and render, so AutoScroll runs after the pending
				// layout work, once the new containers exist.
				this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(AutoScroll));

				Log.Clear();
				Log.Append("Containers Generated");
				Function.Clear();
				Function.Append("ItemContainerGenerator_StatusChanged");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);
			}
		}

		/// <summary>
		/// Selects, scrolls to and focuses row iItems on the UI thread; an index at or past the end
		/// of the rows is only logged.
		/// </summary>
		private void AutoScroll()
		{
			if (iItems < List_View.Items.Count)
			{
				List_View.IsEnabled = true;

				List_View.SelectedIndex = iItems;
				List_View.ScrollIntoView(iItems);
				ListViewItem item = List_View.ItemContainerGenerator.ContainerFromItem(List_View.Items[iItems]) as ListViewItem;

				if (item != null)
				{
					Log.Clear();
					Log.Append("Item != null");
					Function.Clear();
					Function.Append("AutoScroll");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					item.Focus();
				}
				else
				{
					Log.Clear();
					Log.Append("Item == null");
					Function.Clear();
					Function.Append("AutoScroll");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);
				}

				List_View.IsEnabled = false;
			}
			else
			{
				Log.Clear();
				Log.Append("[Error] Index out of range");
				Function.Clear();
				Function.Append("AutoScroll");
				DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);
			}
		}

		/// <summary>
		/// Appends one row for list[iListNumber]; iListIndex is the row's position in the view and
		/// only chooses its shade.
		/// </summary>
		private void InsertItem(int iListIndex, int iListNumber)
		{
			SolidColorBrush Grid_Background_Color;

			// Even positions get the lighter grey (116) and odd ones the darker (65), e.g. rows 0,
			// 1, 2 are light, dark, light.
			if (iListIndex % 2 == 0)
			{
				Grid_Background_Color = new SolidColorBrush(Color.FromArgb(255, 116, 116, 116));
			}
			else
			{
				Grid_Background_Color = new SolidColorBrush(Color.FromArgb(255, 65, 65, 65));
			}

			// Installed takes precedence over failed; an item that is neither starts with an empty
			// status.
			string strStatus = "";

			if (list[iListNumber].bIsInstalled)
			{
				strStatus = "Installed";
			}
			else if (list[iListNumber].bIsInstallFailed)
			{
				strStatus = FindResource("FAILED").ToString();
			}

			ListView_Property_Update listview_property_update = new ListView_Property_Update(list[iListNumber].ItemIndex, list[iListNumber].bIsSelected, list[iListNumber].wszDisplayName, list[iListNumber].wszDisplayVersion, strStatus, Grid_Background_Color);

			// Installed rows stay visible but are disabled.
			if (list[iListNumber].bIsInstalled)
			{
				listview_property_update.ListView_IsEnabled = false;
			}

			// Only the row's box is cleared; the item's bIsSelected in list and in the DLL keep
			// their values.
			if (list[iListNumber].bIsInstallFailed)
			{
				listview_property_update.ListView_IsChecked = false;
			}

			listview_property_updates.Add(listview_property_update);
		}

		/// <summary>
		/// Rebuilds the rows from list for the current Button_State. Every state but Install shows
		/// the uninstalled items that match its filter and, if none match, the installed ones
		/// instead, so the view is empty only when the filter matches nothing. The check states
		/// also rewrite the selection of the items they show, and a state with no case here, such
		/// as Cancel, leaves the view empty.
		/// </summary>
		private void InsertItemToListView()
		{
			listview_property_updates.Clear();

			int iListIndex = 0;
			ItemInfo.ITEM_INFO item_info;
			item_info = new ItemInfo.ITEM_INFO();

			switch (Button_State)
			{
				// Case #0
				case Button_Unknown_State:
					{
						// Each flag starts true and is cleared by the first uninstalled item of
						// its kind; any item whose catalog is not "Driver" counts as an
						// application.
						Disable_Select_All_Driver = true;
						Disable_Select_All_Application = true;

						// Rows are added in list order, so among the items shown, row order
						// follows list order.
						for (int i = 0; i < list.Count; i++)
						{
							if (!list[i].bIsInstalled)
							{
								if (list[i].wszCatalog == "Driver")
								{
									Disable_Select_All_Driver = false;
								}

								if (list[i].wszCatalog != "Driver")
								{
									Disable_Select_All_Application = false;
								}

								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						// Every item is installed, so the installed ones are listed instead.
						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if (list[i].bIsInstalled)
								{
									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #1
				case Button_Install_State:
					{
						for (int i = 0; i < list.Count; i++)
						{
							// The rows are the selected items the click counted, plus, in a
							// continued run, the failed ones that the skip loop passes over, so
							// that row positions match what the skip loop and iItems expect.
							if (list[i].bIsSelected && (IsContinue || !list[i].bIsInstalled))
							{
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}
					}

					break;

				// Case #3
				case Button_Select_All_State:
					{
						// Select_All_Item has already been flipped by Button_Select_Refresh, so
						// this applies the new value: e.g. true before the click becomes false and
						// every uninstalled item is unselected.
						for (int i = 0; i < list.Count; i++)
						{
							if (!list[i].bIsInstalled)
							{
								item_info = list[i];

								if (Select_All_Item)
								{
									item_info.bIsSelected = true;
								}
								else
								{
									item_info.bIsSelected = false;
								}

								list[i] = item_info;
								// Keeps the DLL's selection equal to list for the changed item.
								DLL.Dll_SetCheckBox(list[i].ItemIndex, list[i].bIsSelected);
								
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						// Fallback rows have their selection changed in list only; Dll_SetCheckBox
						// is not called for them.
						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if (list[i].bIsInstalled)
								{
									item_info = list[i];

									if (Select_All_Item)
									{
										item_info.bIsSelected = true;
									}
									else
									{
										item_info.bIsSelected = false;
									}

									list[i] = item_info;

									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #4
				case Button_Driver_Check_State:
					{
						// Same as select all but for items cataloged "Driver", using
						// Select_All_Driver as already flipped by Button_Select_Refresh.
						for (int i = 0; i < list.Count; i++)
						{
							if ((list[i].wszCatalog == "Driver") && !list[i].bIsInstalled)
							{
								item_info = list[i];

								if (Select_All_Driver)
								{
									item_info.bIsSelected = true;
								}
								else
								{
									item_info.bIsSelected = false;
								}

								list[i] = item_info;
								DLL.Dll_SetCheckBox(list[i].ItemIndex, list[i].bIsSelected);
								
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog == "Driver") && list[i].bIsInstalled)
								{
									item_info = list[i];

									if (Select_All_Driver)
									{
										item_info.bIsSelected = true;
									}
									else
									{
										item_info.bIsSelected = false;
									}

									list[i] = item_info;

									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #5
				case Button_Driver_State:
					{
						// Only filters; selections are left as they are.
						for (int i = 0; i < list.Count; i++)
						{
							if ((list[i].wszCatalog == "Driver") && !list[i].bIsInstalled)
							{
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog == "Driver") && list[i].bIsInstalled)
								{
									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}
					
					break;

				// Case #6
				case Button_Application_Check_State:
					{
						// Applications are the items whose catalog is not "Driver";
						// Select_All_Application is applied as already flipped.
						for (int i = 0; i < list.Count; i++)
						{
							if ((list[i].wszCatalog != "Driver") && !list[i].bIsInstalled)
							{
								item_info = list[i];

								if (Select_All_Application)
								{
									item_info.bIsSelected = true;
								}
								else
								{
									item_info.bIsSelected = false;
								}

								list[i] = item_info;
								DLL.Dll_SetCheckBox(list[i].ItemIndex, list[i].bIsSelected);
								
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog != "Driver") && list[i].bIsInstalled)
								{
									item_info = list[i];

									if (Select_All_Application)
									{
										item_info.bIsSelected = true;
									}
									else
									{
										item_info.bIsSelected = false;
									}

									list[i] = item_info;

									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #7
				case Button_Application_State:
					{
						for (int i = 0; i < list.Count; i++)
						{
							if ((list[i].wszCatalog != "Driver") && !list[i].bIsInstalled)
							{
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog != "Driver") && list[i].bIsInstalled)
								{
									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #8
				case Button_Arrow_State:
					{
						// The arrow state lists the same rows as the application state.
						for (int i = 0; i < list.Count; i++)
						{
							if ((list[i].wszCatalog != "Driver") && !list[i].bIsInstalled)
							{
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog != "Driver") && list[i].bIsInstalled)
								{
									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #9
				case Button_Multimedia_Entertainment_State:
					{
						for (int i = 0; i < list.Count; i++)
						{
							// Catalog matches are exact, case-sensitive string comparisons.
							if ((list[i].wszCatalog == "Multimedia") && !list[i].bIsInstalled)
							{
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog == "Multimedia") && list[i].bIsInstalled)
								{
									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #10
				case Button_System_Tool_State:
					{
						for (int i = 0; i < list.Count; i++)
						{
							if ((list[i].wszCatalog == "System tool") && !list[i].bIsInstalled)
							{
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog == "System tool") && list[i].bIsInstalled)
								{
									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #11
				case Button_Network_State:
					{
						for (int i = 0; i < list.Count; i++)
						{
							if ((list[i].wszCatalog == "Network") && !list[i].bIsInstalled)
							{
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog == "Network") && list[i].bIsInstalled)
								{
									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #12
				case Button_Backup_Restore_State:
					{
						for (int i = 0; i < list.Count; i++)
						{
							if ((list[i].wszCatalog == "Backup & Restore") && !list[i].bIsInstalled)
							{
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog == "Backup & Restore") && list[i].bIsInstalled)
								{
									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #13
				case Button_Safty_Protection_State:
					{
						for (int i = 0; i < list.Count; i++)
						{
							if ((list[i].wszCatalog == "Safety & Protection") && !list[i].bIsInstalled)
							{
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog == "Safety & Protection") && list[i].bIsInstalled)
								{
									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;

				// Case #14
				case Button_Word_Processing_State:
					{
						for (int i = 0; i < list.Count; i++)
						{
							if ((list[i].wszCatalog == "Business tool") && !list[i].bIsInstalled)
							{
								InsertItem(iListIndex, i);
								iListIndex += 1;
							}
						}

						if (listview_property_updates.Count == 0)
						{
							for (int i = 0; i < list.Count; i++)
							{
								if ((list[i].wszCatalog == "Business tool") && list[i].bIsInstalled)
								{
									InsertItem(iListIndex, i);
									iListIndex += 1;
								}
							}
						}
					}

					break;
			}

			// Set on every rebuild; the same collection is cleared and refilled each time, and as
			// an ObservableCollection it reports those changes to the view.
			List_View.ItemsSource = listview_property_updates;
		}

		/// <summary>
		/// Updates the select all flags for the current state and redraws the three selection
		/// buttons. Driver and application both true gives select all true; any other pair gives
		/// false.
		/// </summary>
		void Button_Select_Refresh()
		{
			switch (Button_State)
			{
				case Button_Select_All_State:
					// Select all flips, and both kinds follow it.
					Select_All_Item = !Select_All_Item;

					// Select_All_Driver & Select_All_Application Checkbox Status
					Select_All_Driver = Select_All_Item;
					Select_All_Application = Select_All_Item;

					break;

				case Button_Driver_Check_State:
					// Flips the driver flag; select all becomes true only when both kinds are now
					// true. E.g. driver false, application true: driver becomes true, so select
					// all is true; with application false, select all becomes !true, that is
					// false.
					Select_All_Driver = !Select_All_Driver;

					// Select_All_Item Checkbox Status
					if (Select_All_Driver)
					{
						if (Select_All_Application)
						{
							Select_All_Item = Select_All_Driver;
						}
						else
						{
							Select_All_Item = !Select_All_Driver;
						}
					}
					else
					{
						Select_All_Item = Select_All_Driver;
					}

					break;

				case Button_Application_Check_State:
					// Mirror of the driver case with the two kinds swapped.
					Select_All_Application = !Select_All_Application;

					// Select_All_Item Checkbox Status
					if (Select_All_Application)
					{
						if (Select_All_Driver)
						{
							Select_All_Item = Select_All_Application;
						}
						else
						{
							Select_All_Item = !Select_All_Application;
						}
					}
					else
					{
						Select_All_Item = Select_All_Application;
					}

					break;

				// After a single checkbox change, select all follows the kind flags
				// Reset_Select_Status just computed; the else if holds whenever the first test
				// fails.
				case Button_CheckBox_State:
					// Select_All_Item Checkbox Status
					if (!Select_All_Driver || !Select_All_Application)
					{
						Select_All_Item = false;
					}
					else if (Select_All_Driver && Select_All_Application)
					{
						Select_All_Item = true;
					}

					break;

				// These states leave the flags alone; only the redraw below runs.
				case Button_Install_State:
				case Button_Cancel_State:
				case Button_Driver_State:
				case Button_Application_State:
				case Button_Arrow_State:
				case Button_Multimedia_Entertainment_State:
				case Button_System_Tool_State:
				case Button_Network_State:
				case Button_Backup_Restore_State:
				case Button_Safty_Protection_State:
				case Button_Word_Processing_State:
					break;

				// Reached in the Unknown state: greys out and disables the check button of a kind
				// with nothing to install, and select all if either kind has nothing.
				default:
					if (Disable_Select_All_Driver || Disable_Select_All_Application)
					{
						Disable_Select_All_Item = true;
					}

					if (Disable_Select_All_Item)
					{
						ImageBrush select_all_disable = new ImageBrush();
						select_all_disable.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/select_all_disable.bmp", UriKind.Absolute));
						Button_Select_All.Background = select_all_disable;
						Button_Select_All.IsEnabled = false;
						Button_Select_All.Foreground = new SolidColorBrush(Color.FromArgb(255, 104, 104, 104));
					}

					if (Disable_Select_All_Driver)
					{
						ImageBrush check_box_disable = new ImageBrush();
						check_box_disable.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/check_box_DISABLE.bmp", UriKind.Absolute));
						Button_Driver_Check.Background = check_box_disable;
						Button_Driver_Check.IsEnabled = false;
						Button_Driver_Check.Foreground = new SolidColorBrush(Color.FromArgb(255, 104, 104, 104));
					}

					if (Disable_Select_All_Application)
					{
						ImageBrush check_box_disable = new ImageBrush();
						check_box_disable.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/check_box_DISABLE.bmp", UriKind.Absolute));
						Button_Application_Check.Background = check_box_disable;
						Button_Application_Check.IsEnabled = false;
						Button_Application_Check.Foreground = new SolidColorBrush(Color.FromArgb(255, 104, 104, 104));
					}

					break;
			}

			// A disabled button keeps its disabled image; an enabled one shows the click image
			// when its flag is true and the normal image otherwise.
			if (Disable_Select_All_Item == false)
			{
				if (Select_All_Item)
				{
					ImageBrush select_all_click = new ImageBrush();
					select_all_click.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/select_all_click.bmp", UriKind.Absolute));
					Button_Select_All.Background = select_all_click;
				}
				else
				{
					ImageBrush select_all_normal = new ImageBrush();
					select_all_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/select_all_normal.bmp", UriKind.Absolute));
					Button_Select_All.Background = select_all_normal;
				}
			}

			if (Disable_Select_All_Driver == false)
			{
				if (Select_All_Driver)
				{
					ImageBrush check_box_click = new ImageBrush();
					check_box_click.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/check_box_click.bmp", UriKind.Absolute));
					Button_Driver_Check.Background = check_box_click;
				}
				else
				{
					ImageBrush check_box_normal = new ImageBrush();
					check_box_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/check_box_normal.bmp", UriKind.Absolute));
					Button_Driver_Check.Background = check_box_normal;
				}
			}

			if (Disable_Select_All_Application == false)
			{
				if (Select_All_Application)
				{
					ImageBrush check_box_click = new ImageBrush();
					check_box_click.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/check_box_click.bmp", UriKind.Absolute));
					Button_Application_Check.Background = check_box_click;
				}
				else
				{
					ImageBrush check_box_normal = new ImageBrush();
					check_box_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/check_box_normal.bmp", UriKind.Absolute));
					Button_Application_Check.Background = check_box_normal;
				}
			}
		}

		/// <summary>
		/// Redraws the category buttons: the previous state's button is drawn unselected, then the
		/// current state's button is drawn selected, and the arrow state collapses or shows the six
		/// category buttons.
		/// </summary>
		void Button_Catalog_Refresh()
		{
			// Unselected look: dark text, the press image if the pointer is still over the button,
			// the normal image otherwise. Only the six categories have a case; other previous
			// states draw nothing here.
			switch (Button_Last_State)
			{
				case Button_Multimedia_Entertainment_State:
					{
						Button_Multimedia_Entertainment.Foreground = new SolidColorBrush(Color.FromArgb(255, 55, 55, 55));
						
						if (Button_Multimedia_Entertainment.IsMouseOver)
						{
							ImageBrush mult_press = new ImageBrush();
							mult_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Mult_press.bmp", UriKind.Absolute));
							Button_Multimedia_Entertainment.Background = mult_press;
						}
						else
						{
							ImageBrush mult_normal = new ImageBrush();
							mult_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Mult_normal.bmp", UriKind.Absolute));
							Button_Multimedia_Entertainment.Background = mult_normal;
						}
					}

					break;

				case Button_System_Tool_State:
					{
						Button_System_Tool.Foreground = new SolidColorBrush(Color.FromArgb(255, 55, 55, 55));

						if (Button_System_Tool.IsMouseOver)
						{
							ImageBrush system_tool_press = new ImageBrush();
							system_tool_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/System_tool_press.bmp", UriKind.Absolute));
							Button_System_Tool.Background = system_tool_press;
						}
						else
						{
							ImageBrush system_tool_normal = new ImageBrush();
							system_tool_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/System_tool_normal.bmp", UriKind.Absolute));
							Button_System_Tool.Background = system_tool_normal;
						}
					}

					break;

				case Button_Network_State:
					{
						Button_Network.Foreground = new SolidColorBrush(Color.FromArgb(255, 55, 55, 55));

						if (Button_Network.IsMouseOver)
						{
							ImageBrush net_press = new ImageBrush();
							net_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/net_press.bmp", UriKind.Absolute));
							Button_Network.Background = net_press;
						}
						else
						{
							ImageBrush net_normal = new ImageBrush();
							net_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/net_normal.bmp", UriKind.Absolute));
							Button_Network.Background = net_normal;
						}
					}
					
					break;

				case Button_Backup_Restore_State:
					{
						Button_Backup_Restore.Foreground = new SolidColorBrush(Color.FromArgb(255, 55, 55, 55));

						if (Button_Backup_Restore.IsMouseOver)
						{
							ImageBrush backup_press = new ImageBrush();
							backup_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Backup_press.bmp", UriKind.Absolute));
							Button_Backup_Restore.Background = backup_press;
						}
						else
						{
							ImageBrush backup_normal = new ImageBrush();
							backup_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Backup_normal.bmp", UriKind.Absolute));
							Button_Backup_Restore.Background = backup_normal;
						}
					}

					break;

				case Button_Safty_Protection_State:
					{
						Button_Safty_Protection.Foreground = new SolidColorBrush(Color.FromArgb(255, 55, 55, 55));

						if (Button_Safty_Protection.IsMouseOver)
						{
							ImageBrush safety_press = new ImageBrush();
							safety_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/safety_press.bmp", UriKind.Absolute));
							Button_Safty_Protection.Background = safety_press;
						}
						else
						{
							ImageBrush safety_normal = new ImageBrush();
							safety_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/safety_normal.bmp", UriKind.Absolute));
							Button_Safty_Protection.Background = safety_normal;
						}
					}

					break;

				case Button_Word_Processing_State:
					{
						Button_Word_Processing.Foreground = new SolidColorBrush(Color.FromArgb(255, 55, 55, 55));

						if (Button_Word_Processing.IsMouseOver)
						{
							ImageBrush word_press = new ImageBrush();
							word_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Word_press.bmp", UriKind.Absolute));
							Button_Word_Processing.Background = word_press;
						}
						else
						{
							ImageBrush word_normal = new ImageBrush();
							word_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Word_normal.bmp", UriKind.Absolute));
							Button_Word_Processing.Background = word_normal;
						}
					}

					break;
			}

			// The checkbox state lasts only this one refresh: Button_State goes back to the state
			// before the click, which Button_Last_State holds, so afterwards both fields are
			// equal.
			if (Button_State == Button_CheckBox_State)
			{
				Button_State = Button_Last_State;
			}

			switch (Button_State)
			{
				case Button_Arrow_State:
					if (Button_Hidden)
					{
						Button_Multimedia_Entertainment.Visibility = Visibility.Collapsed;
						Button_System_Tool.Visibility = Visibility.Collapsed;
						Button_Network.Visibility = Visibility.Collapsed;
						Button_Backup_Restore.Visibility = Visibility.Collapsed;
						Button_Safty_Protection.Visibility = Visibility.Collapsed;
						Button_Word_Processing.Visibility = Visibility.Collapsed;

						ImageBrush arrow_2 = new ImageBrush();
						arrow_2.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/arrow-2.bmp", UriKind.Absolute));

						Button_Arrow.Background = arrow_2;
					}
					else
					{
						Button_Multimedia_Entertainment.Visibility = Visibility.Visible;
						Button_System_Tool.Visibility = Visibility.Visible;
						Button_Network.Visibility = Visibility.Visible;
						Button_Backup_Restore.Visibility = Visibility.Visible;
						Button_Safty_Protection.Visibility = Visibility.Visible;
						Button_Word_Processing.Visibility = Visibility.Visible;

						ImageBrush arrow_1 = new ImageBrush();
						arrow_1.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/arrow-1.bmp", UriKind.Absolute));

						Button_Arrow.Background = arrow_1;
					}

					break;

				// Selected look: press image and white text.
				case Button_Multimedia_Entertainment_State:
					ImageBrush mult_press = new ImageBrush();
					mult_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Mult_press.bmp", UriKind.Absolute));
					Button_Multimedia_Entertainment.Background = mult_press;
					Button_Multimedia_Entertainment.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
					break;

				case Button_System_Tool_State:
					ImageBrush system_tool_press = new ImageBrush();
					system_tool_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/System_tool_press.bmp", UriKind.Absolute));
					Button_System_Tool.Background = system_tool_press;
					Button_System_Tool.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
					break;

				case Button_Network_State:
					ImageBrush net_press = new ImageBrush();
					net_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/net_press.bmp", UriKind.Absolute));
					Button_Network.Background = net_press;
					Button_Network.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
					break;

				case Button_Backup_Restore_State:
					ImageBrush backup_press = new ImageBrush();
					backup_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Backup_press.bmp", UriKind.Absolute));
					Button_Backup_Restore.Background = backup_press;
					Button_Backup_Restore.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
					break;

				case Button_Safty_Protection_State:
					ImageBrush safety_press = new ImageBrush();
					safety_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/safety_press.bmp", UriKind.Absolute));
					Button_Safty_Protection.Background = safety_press;
					Button_Safty_Protection.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
					break;

				case Button_Word_Processing_State:
					ImageBrush word_press = new ImageBrush();
					word_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Word_press.bmp", UriKind.Absolute));
					Button_Word_Processing.Background = word_press;
					Button_Word_Processing.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
					break;

				// Action states leave the category buttons as they are.
				case Button_Install_State:
				case Button_Cancel_State:
				case Button_Select_All_State:
				case Button_Driver_Check_State:
				case Button_Driver_State:
				case Button_Application_Check_State:
				case Button_Application_State:
				case Button_CheckBox_State:
					break;

				// Unknown and any other state: every category button gets its normal image, and
				// text colors are left unchanged.
				default:
					{
						ImageBrush mult_normal = new ImageBrush();
						mult_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Mult_normal.bmp", UriKind.Absolute));
						Button_Multimedia_Entertainment.Background = mult_normal;

						ImageBrush system_tool_normal = new ImageBrush();
						system_tool_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/System_tool_normal.bmp", UriKind.Absolute));
						Button_System_Tool.Background = system_tool_normal;

						ImageBrush net_normal = new ImageBrush();
						net_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/net_normal.bmp", UriKind.Absolute));
						Button_Network.Background = net_normal;

						ImageBrush backup_normal = new ImageBrush();
						backup_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Backup_normal.bmp", UriKind.Absolute));
						Button_Backup_Restore.Background = backup_normal;

						ImageBrush safety_normal = new ImageBrush();
						safety_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/safety_normal.bmp", UriKind.Absolute));
						Button_Safty_Protection.Background = safety_normal;

						ImageBrush word_normal = new ImageBrush();
						word_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Word_normal.bmp", UriKind.Absolute));
						Button_Word_Processing.Background = word_normal;
					}

					break;
			}
		}

		/// <summary>
		/// Recomputes the driver and application flags from list and writes the selected count and
		/// size totals. Installed items don't affect the flags, but selected installed items count
		/// in the totals.
		/// </summary>
		void Reset_Select_Status()
		{
			// Select_All_Driver & Select_All_Application Checkbox Status
			Select_All_Driver = true;
			Select_All_Application = true;

			int iSelectNumber = 0;
			double dlTotalSize = 0;

			// A kind's flag falls to false once any uninstalled item of that kind is unselected;
			// with no uninstalled items of a kind, its flag stays true.
			for (int i = 0; i < list.Count; i++)
			{
				if (!list[i].bIsSelected && !list[i].bIsInstalled)
				{
					if (list[i].wszCatalog == "Driver" && Select_All_Driver)
					{
						Select_All_Driver = false;
					}
					else if (list[i].wszCatalog != "Driver" && Select_All_Application)
					{
						Select_All_Application = false;
					}
				}
			}

			// Total Selected & Total Size Status
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].bIsSelected)
				{
					iSelectNumber += 1;
					dlTotalSize += list[i].dwFileSize;
				}
			}

			TextBlock_Total_Selected_2.Text = iSelectNumber.ToString();

			// Zero and one use SELECT3; two or more use SELECT3S.
			if (iSelectNumber > 1)
			{
				TextBlock_Total_Selected_3.Text = FindResource("SELECT3S").ToString();
			}
			else
			{
				TextBlock_Total_Selected_3.Text = FindResource("SELECT3").ToString();
			}

			// Total Size Status
			dlTotalSize = dlTotalSize / 1024;

			// After one division by 1024, values under 1000 are shown in MB and larger ones are
			// divided again for GB. Under 10 gets two decimals, under 100 one, otherwise none.
			// E.g. 5120 gives 5.00 MB, 51200 gives 50.0 MB, and 1024000 gives 1000, then 0.98 GB.
			if (dlTotalSize < 1000)
			{
				if (dlTotalSize < 10)
				{
					TextBlock_Total_Size_2.Text = dlTotalSize.ToString("f2");
				}
				else if (dlTotalSize < 100)
				{
					TextBlock_Total_Size_2.Text = dlTotalSize.ToString("f1");
				}
				else
				{
					TextBlock_Total_Size_2.Text = dlTotalSize.ToString("f0");
				}

				TextBlock_Total_Size_3.Text = "MB";
			}
			else
			{
				// Second division, e.g. 2097152 gives 2048 MB here, then 2.00 GB.
				dlTotalSize = dlTotalSize / 1024;

				if (dlTotalSize < 10)
				{
					TextBlock_Total_Size_2.Text = dlTotalSize.ToString("f2");
				}
				else if (dlTotalSize < 100)
				{
					TextBlock_Total_Size_2.Text = dlTotalSize.ToString("f1");
				}
				else
				{
					TextBlock_Total_Size_2.Text = dlTotalSize.ToString("f0");
				}

				TextBlock_Total_Size_3.Text = "GB";
			}
		}

		/// <summary>
		/// Quits at once when idle. During an install it asks first, and on Yes requests
		/// cancellation of the worker and shuts down without waiting for it.
		/// </summary>
		private void Button_Close_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Close_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);
			
			if (IsInstalling)
			{
				if (MessageBoxResult.Yes == MessageBox.Show(FindResource("CANCELINSTALL").ToString(), FindResource("APNAME").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
				{
					Log.Clear();
					Log.Append("MessageBoxResult.Yes");
					Function.Clear();
					Function.Append("NextInstallItemWork");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					backgroundWorker.CancelAsync();
				}
				else
				{
					Log.Clear();
					Log.Append("MessageBoxResult.No");
					Function.Clear();
					Function.Append("NextInstallItemWork");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					return;
				}
			}

			Application.Current.Shutdown();
		}
		
		/// <summary>
		/// Minimizes the host window; the cast expects the host to be a MainWindow.
		/// </summary>
		private void Button_Minimize_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Minimize_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);
			
			MainWindow mainWindow = (MainWindow)Window.GetWindow(this);
			mainWindow.WindowState = WindowState.Minimized;
		}

		/// <summary>
		/// Behaves the same as Button_Close_Click.
		/// </summary>
		private void Button_Cancel_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Cancel_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);
			
			if (IsInstalling)
			{
				if (MessageBoxResult.Yes == MessageBox.Show(FindResource("CANCELINSTALL").ToString(), FindResource("APNAME").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
				{
					Log.Clear();
					Log.Append("MessageBoxResult.Yes");
					Function.Clear();
					Function.Append("NextInstallItemWork");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					backgroundWorker.CancelAsync();
				}
				else
				{
					Log.Clear();
					Log.Append("MessageBoxResult.No");
					Function.Clear();
					Function.Append("NextInstallItemWork");
					DLL.Dll_WriteLogFileN(LogPath, Log, Function, true);

					return;
				}
			}

			Application.Current.Shutdown();
		}

		/// <summary>
		/// Flips select all for every uninstalled item, which also sets both kind flags, then lists
		/// those items and updates the totals.
		/// </summary>
		private void Button_Select_All_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Select_All_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);
			
			Button_Last_State = Button_State;
			Button_State = Button_Select_All_State;
			Button_Select_Refresh();
			Button_Catalog_Refresh();

			InsertItemToListView();
			
			Reset_Select_Status();
		}

		/// <summary>
		/// Flips the driver selection and shows the driver rows; Button_Application_Check_Click
		/// does the same for applications.
		/// </summary>
		private void Button_Driver_Check_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Driver_Check_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_Driver_Check_State;
			Button_Select_Refresh();
			Button_Catalog_Refresh();

			InsertItemToListView();
			
			Reset_Select_Status();
		}

		/// <summary>
		/// Filters to drivers without changing selections, so the selection buttons and totals are
		/// not refreshed.
		/// </summary>
		private void Button_Driver_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Driver_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_Driver_State;
			Button_Catalog_Refresh();

			InsertItemToListView();
		}

		private void Button_Application_Check_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Application_Check_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_Application_Check_State;
			Button_Select_Refresh();
			Button_Catalog_Refresh();

			InsertItemToListView();
			
			Reset_Select_Status();
		}

		private void Button_Application_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Application_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_Application_State;
			Button_Catalog_Refresh();

			InsertItemToListView();
		}

		private void Button_Arrow_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Arrow_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_Arrow_State;

			// Flipped before Button_Catalog_Refresh, which reads it in the arrow case to collapse
			// or show the category buttons.
			Button_Hidden = !Button_Hidden;
			Button_Catalog_Refresh();
			InsertItemToListView();
		}

		/// <summary>
		/// Each category button selects its category; Button_Catalog_Refresh draws the previous one
		/// unselected.
		/// </summary>
		private void Button_Multimedia_Entertainment_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Multimedia_Entertainment_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_Multimedia_Entertainment_State;
			Button_Catalog_Refresh();

			InsertItemToListView();
		}

		private void Button_System_Tool_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_System_Tool_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_System_Tool_State;
			Button_Catalog_Refresh();

			InsertItemToListView();
		}

		private void Button_Network_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Network_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_Network_State;
			Button_Catalog_Refresh();

			InsertItemToListView();
		}

		private void Button_Backup_Restore_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Backup_Restore_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_Backup_Restore_State;
			Button_Catalog_Refresh();

			InsertItemToListView();
		}

		private void Button_Safty_Protection_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Safty_Protection_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_Safty_Protection_State;
			Button_Catalog_Refresh();

			InsertItemToListView();
		}

		private void Button_Word_Processing_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("Button_Word_Processing_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Button_Last_State = Button_State;
			Button_State = Button_Word_Processing_State;
			Button_Catalog_Refresh();

			InsertItemToListView();
		}

		/// <summary>
		/// The selected category keeps its press image while hovered; the others show a hover
		/// image. The MouseLeave handlers put back the press or normal image the same way, and each
		/// category pair follows this pattern.
		/// </summary>
		private void Button_Multimedia_Entertainment_MouseEnter(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_Multimedia_Entertainment_State)
			{
				ImageBrush mult_press = new ImageBrush();
				mult_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Mult_press.bmp", UriKind.Absolute));
				Button_Multimedia_Entertainment.Background = mult_press;
			}
			else
			{
				ImageBrush mult_hover = new ImageBrush();
				mult_hover.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Mult_hover.bmp", UriKind.Absolute));
				Button_Multimedia_Entertainment.Background = mult_hover;
			}
		}

		private void Button_Multimedia_Entertainment_MouseLeave(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_Multimedia_Entertainment_State)
			{
				ImageBrush mult_press = new ImageBrush();
				mult_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Mult_press.bmp", UriKind.Absolute));
				Button_Multimedia_Entertainment.Background = mult_press;
			}
			else
			{
				ImageBrush mult_normal = new ImageBrush();
				mult_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Mult_normal.bmp", UriKind.Absolute));
				Button_Multimedia_Entertainment.Background = mult_normal;
			}
		}

		private void Button_System_Tool_MouseEnter(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_System_Tool_State)
			{
				ImageBrush system_tool_press = new ImageBrush();
				system_tool_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/System_tool_press.bmp", UriKind.Absolute));
				Button_System_Tool.Background = system_tool_press;
			}
			else
			{
				ImageBrush system_tool_hover = new ImageBrush();
				system_tool_hover.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/System_tool_hover.bmp", UriKind.Absolute));
				Button_System_Tool.Background = system_tool_hover;
			}
		}

		private void Button_System_Tool_MouseLeave(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_System_Tool_State)
			{
				ImageBrush system_tool_press = new ImageBrush();
				system_tool_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/System_tool_press.bmp", UriKind.Absolute));
				Button_System_Tool.Background = system_tool_press;
			}
			else
			{
				ImageBrush system_tool_normal = new ImageBrush();
				system_tool_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/System_tool_normal.bmp", UriKind.Absolute));
				Button_System_Tool.Background = system_tool_normal;
			}
		}

		private void Button_Network_MouseEnter(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_Network_State)
			{
				ImageBrush net_press = new ImageBrush();
				net_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/net_press.bmp", UriKind.Absolute));
				Button_Network.Background = net_press;
			}
			else
			{
				ImageBrush net_hover = new ImageBrush();
				net_hover.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/net_hover.bmp", UriKind.Absolute));
				Button_Network.Background = net_hover;
			}
		}

		private void Button_Network_MouseLeave(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_Network_State)
			{
				ImageBrush net_press = new ImageBrush();
				net_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/net_press.bmp", UriKind.Absolute));
				Button_Network.Background = net_press;
			}
			else
			{
				ImageBrush net_normal = new ImageBrush();
				net_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/net_normal.bmp", UriKind.Absolute));
				Button_Network.Background = net_normal;
			}
		}

		private void Button_Backup_Restore_MouseEnter(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_Backup_Restore_State)
			{
				ImageBrush backup_press = new ImageBrush();
				backup_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Backup_press.bmp", UriKind.Absolute));
				Button_Backup_Restore.Background = backup_press;
			}
			else
			{
				ImageBrush backup_hover = new ImageBrush();
				backup_hover.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Backup_hover.bmp", UriKind.Absolute));
				Button_Backup_Restore.Background = backup_hover;
			}
		}

		private void Button_Backup_Restore_MouseLeave(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_Backup_Restore_State)
			{
				ImageBrush backup_press = new ImageBrush();
				backup_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Backup_press.bmp", UriKind.Absolute));
				Button_Backup_Restore.Background = backup_press;
			}
			else
			{
				ImageBrush backup_normal = new ImageBrush();
				backup_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Backup_normal.bmp", UriKind.Absolute));
				Button_Backup_Restore.Background = backup_normal;
			}
		}

		private void Button_Safty_Protection_MouseEnter(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_Safty_Protection_State)
			{
				ImageBrush safety_press = new ImageBrush();
				safety_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/safety_press.bmp", UriKind.Absolute));
				Button_Safty_Protection.Background = safety_press;
			}
			else
			{
				ImageBrush safety_hover = new ImageBrush();
				safety_hover.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/safety_hover.bmp", UriKind.Absolute));
				Button_Safty_Protection.Background = safety_hover;
			}
		}

		private void Button_Safty_Protection_MouseLeave(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_Safty_Protection_State)
			{
				ImageBrush safety_press = new ImageBrush();
				safety_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/safety_press.bmp", UriKind.Absolute));
				Button_Safty_Protection.Background = safety_press;
			}
			else
			{
				ImageBrush safety_normal = new ImageBrush();
				safety_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/safety_normal.bmp", UriKind.Absolute));
				Button_Safty_Protection.Background = safety_normal;
			}
		}

		private void Button_Word_Processing_MouseEnter(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_Word_Processing_State)
			{
				ImageBrush word_press = new ImageBrush();
				word_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Word_press.bmp", UriKind.Absolute));
				Button_Word_Processing.Background = word_press;
			}
			else
			{
				ImageBrush word_hover = new ImageBrush();
				word_hover.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Word_hover.bmp", UriKind.Absolute));
				Button_Word_Processing.Background = word_hover;
			}
		}

		private void Button_Word_Processing_MouseLeave(object sender, MouseEventArgs e)
		{
			if (Button_State == Button_Word_Processing_State)
			{
				ImageBrush word_press = new ImageBrush();
				word_press.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Word_press.bmp", UriKind.Absolute));
				Button_Word_Processing.Background = word_press;
			}
			else
			{
				ImageBrush word_normal = new ImageBrush();
				word_normal.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,../Images/Word_normal.bmp", UriKind.Absolute));
				Button_Word_Processing.Background = word_normal;
			}
		}

		/// <summary>
		/// Records one item's checkbox in list and the DLL, then refreshes the kind flags, totals
		/// and selection buttons while keeping the current filter; the rows are not rebuilt.
		/// </summary>
		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{
			Log.Clear();
			Log.Append("CheckBox_Click");
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);
			
			CheckBox currentCheckbox = (CheckBox)sender;
			// The checkbox Tag is used as a position in list; a Tag outside 0 to list.Count - 1
			// makes the indexing below throw.
			int iItem = Convert.ToInt32(currentCheckbox.Tag);

			ItemInfo.ITEM_INFO item_info;
			item_info = new ItemInfo.ITEM_INFO();

			Log.Clear();
			Log.Append("Item index: " + iItem);
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Log.Clear();
			Log.Append("Item Name: " + list[iItem].wszDisplayName);
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Log.Clear();
			Log.Append("Item Version: " + list[iItem].wszDisplayVersion);
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			Log.Clear();
			Log.Append("Item Description: " + list[iItem].wszDescription);
			DLL.Dll_WriteLogFileN(LogPath, Log, null, true);

			// IsChecked is a nullable bool, so an indeterminate box (null) takes the unselect
			// branch.
			if (currentCheckbox.IsChecked == true)
			{
				item_info = list[iItem];
				item_info.bIsSelected = true;
				list[iItem] = item_info;
				DLL.Dll_SetCheckBox(list[iItem].ItemIndex, list[iItem].bIsSelected);
			}
			else
			{
				item_info = list[iItem];
				item_info.bIsSelected = false;
				list[iItem] = item_info;
				DLL.Dll_SetCheckBox(list[iItem].ItemIndex, list[iItem].bIsSelected);
			}

			// The CheckBox state makes Button_Select_Refresh sync select all from the kind flags
			// and makes Button_Catalog_Refresh restore the previous state.
			Button_Last_State = Button_State;
			Button_State = Button_CheckBox_State;

			// Reset_Select_Status must run before Button_Select_Refresh, which reads the kind
			// flags it computes.
			Reset_Select_Status();
			Button_Select_Refresh();
			Button_Catalog_Refresh();
		}
	}
}
