/*
 * Shows fixed-disk and physical-memory usage as two progress bars with used, total and remaining
 * figures, sized from the screen scale factors. Each time the root window is first shown or
 * becomes visible, a one-shot one-second timer fires once and starts a background worker. The
 * worker sums all fixed drives and reads the memory status into an AvailableSize object. The
 * completion handler then writes that object's values into the controls on the UI thread.
 * SetResult does the same measuring and display synchronously on the calling thread.
 */
namespace ValteLio.Controls
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for Storage_DraneLio.xaml
    /// </summary>
    public partial class Storage_DraneLio : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Shared by every instance because it is static. SetThickNess overwrites it before each
        /// group of Margin assignments, so each group gets the values set just before it. Thickness
        /// is a struct, so each assignment to Margin copies the current values and later changes do
        /// not move earlier controls.
        /// </summary>
        private static System.Windows.Thickness _thickness = new System.Windows.Thickness(0, 0, 0, 0);
        /// <summary>
        /// Used as a one-shot delay: the Tick handler stops it, so each Start gives exactly one
        /// refresh about a second later.
        /// </summary>
        private DispatcherTimer _UpdateValueTimer = null;
        /// <summary>
        /// Created once in the constructor and reused for every refresh, which is why the Tick
        /// handler checks IsBusy before starting it again.
        /// </summary>
        private BackgroundWorker _background = null;

        #endregion Private Fields

        public Storage_DraneLio()
        {
            InitializeComponent();

            // Text fields start empty and stay empty until the first refresh completes without
            // error or cancellation.
            this.StorageTotal.Text = "";
            this.StorageUsedTBK.Text = "";
            this.AvaliableStorageTBK.Text = "";

            this.MemoryTotal.Text = "";
            this.MemoryUsedTBK.Text = "";
            this.AvaliableMemoryTBK.Text = "";

            // Scaling runs before the root-window subscriptions, so the first layout does not wait
            // for a resolution change.
            this.SetUIScale();

            // StaticTools.RootWindow must already exist when this control is built, or these
            // subscriptions throw. The handlers keep this control reachable from the root window
            // for as long as that window lives.
            StaticTools.RootWindow.IsVisibleChanged += this.RootWindow_IsVisibleChanged;
            StaticTools.RootWindow.RootWindowInitializedShow += this.RootWindow_InitializedShow;
            StaticTools.RootWindow.ResolutionChangeEvent += this.RootWindow_ResolutionChangeEvent;

            this._UpdateValueTimer = new DispatcherTimer();
            this._UpdateValueTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            this._UpdateValueTimer.Tick += this._UpdateValueTimer_Tick;
            this._UpdateValueTimer.Stop();

            // initial BackgroundWorker
            _background = new BackgroundWorker();
            _background.WorkerReportsProgress = true;
            _background.WorkerSupportsCancellation = true;
            _background.DoWork += background_DoWork;
            _background.RunWorkerCompleted += background_RunWorkerCompleted;
        }

        /// <summary>
        /// Runs on a worker thread, so it touches no controls and hands everything back through
        /// e.Result. Drives that are not Fixed, or whose GetDiskFreeSpaceEx call returns false, add
        /// nothing to the sums.
        /// </summary>
        private void background_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            AvailableSize availableSize = new AvailableSize();

            ulong freeBytesAvailable = 0;
            ulong totalBytes = 0;
            ulong totalFreeBytes = 0;

            ulong totalAvailable = 0;
            ulong totalSize = 0;
            ulong totalFree = 0;

            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            // With no drives at all, the disk fields of availableSize keep their initial values,
            // and the memory block below still runs.
            if (drives.Length > 0)
            {
                foreach (var drive in drives)
                {
                    if ((drive.DriveType == System.IO.DriveType.Fixed)
                        && WinUtility.GetDiskFreeSpaceEx(
                        drive.Name,
                         out freeBytesAvailable,
                         out totalBytes,
                         out totalFreeBytes))
                    {
                        // Below, totalSize is used as the total and totalSize - totalAvailable,
                        // the space not available to the caller, as the used amount.
                        totalAvailable += freeBytesAvailable;
                        totalSize += totalBytes;
                        totalFree += totalFreeBytes;
                    }
                }

                // Example: a 500,107,862,016-byte drive with 200 GiB free to the caller gives a
                // total of 465 GB, because integer division truncates 465.76. Used space is 465.76
                // − 200 = 265.76 GiB, which truncates to 265 GB.
                availableSize.disk_totalDiskSum = totalSize;
                availableSize.disk_usedDiskSum = totalSize - totalAvailable;

                availableSize.disk_totalDiskGB = (totalSize / 1024 / 1024) / 1024;
                availableSize.disk_usedDiskGB = ((totalSize - totalAvailable) / 1024 / 1024) / 1024;
            }

            {
                WinUtility.MEMORYSTATUSEX wmiMemory = new WinUtility.MEMORYSTATUSEX();
                if (WinUtility.GlobalMemoryStatusEx(wmiMemory))
                {
                    // Physical memory is rounded to one decimal, and Math.Round on a double rounds
                    // midpoints to even. Used memory is total × dwMemoryLoad / 100. The multiply
                    // comes before the divide so the load percentage is not truncated first.
                    // Example: 17,179,869,184 bytes at load 37 gives 6,356,551,598 bytes, shown as
                    // 5.9 GB of 16 GB.
                    availableSize.mem_totalMemoryGB = Math.Round((wmiMemory.ullTotalPhys / 1024.0 / 1024.0 / 1024.0) * 10.0) / 10.0;
                    availableSize.mem_ullTotalPhys = wmiMemory.ullTotalPhys;
                    availableSize.mem_usedMemory = wmiMemory.ullTotalPhys * wmiMemory.dwMemoryLoad / 100;
                    availableSize.mem_usedMemoryGB = Math.Round(availableSize.mem_usedMemory / 1024.0 / 1024.0 / 1024.0 * 10.0) / 10.0;
                }
                // Set even when GlobalMemoryStatusEx fails, so the completion handler still gets
                // the disk figures. The memory fields then keep their initial values.
                e.Result = availableSize;
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that called RunWorkerAsync, here the
        /// dispatcher thread of the Tick handler, so controls can be updated directly. An error or
        /// cancellation leaves the previous text and bar values in place.
        /// </summary>
        private void background_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null || e.Cancelled) return;

            AvailableSize availableSize = e.Result as AvailableSize;

            // The bars take raw byte counts, converted from ulong to double, so the fill ratio is
            // exact before the figures are truncated to whole GB for the text.
            this.DiskStorageProgressBar.Maximum = availableSize.disk_totalDiskSum;
            this.DiskStorageProgressBar.Value = availableSize.disk_usedDiskSum;

            this.StorageTotal.Text = availableSize.disk_totalDiskGB.ToString() + " GB";

            // For ko-KR, it-IT and ar-SA the number goes on its own line under the "used" label.
            // Every other language keeps it on the same line after a space.
            if (App.strCurLanguage.Contains("ko-KR") || App.strCurLanguage.Contains("it-IT") || App.strCurLanguage.Contains("ar-SA"))
            {
                this.StorageUsedTBK.Text = App.g_strUsed + Environment.NewLine + availableSize.disk_usedDiskGB.ToString() + " GB";
            }
            else
            {
                this.StorageUsedTBK.Text = App.g_strUsed + " " + availableSize.disk_usedDiskGB.ToString() + " GB";
            }
            // Remaining space is derived from the two truncated GB figures, so it can differ by
            // one from the truncated free space. It ends with a space and carries no unit.
            AvaliableStorageTBK.Text = (availableSize.disk_totalDiskGB - availableSize.disk_usedDiskGB) + " ";

            this.MemoryTotal.Text = availableSize.mem_totalMemoryGB.ToString() + " GB";
            this.DiskMemoryProgressBar.Maximum = availableSize.mem_ullTotalPhys;
            this.DiskMemoryProgressBar.Value = availableSize.mem_usedMemory;

            if (App.strCurLanguage.Contains("ko-KR") || App.strCurLanguage.Contains("it-IT") || App.strCurLanguage.Contains("ar-SA"))
            {
                this.MemoryUsedTBK.Text = App.g_strUsed + Environment.NewLine + availableSize.mem_usedMemoryGB.ToString() + " GB";
            }
            else
            {
                this.MemoryUsedTBK.Text = App.g_strUsed + " " + availableSize.mem_usedMemoryGB.ToString() + " GB";
            }
            // Both operands are already rounded to one decimal, so the difference is computed in
            // double arithmetic from the rounded values, e.g. 16 − 5.9.
            AvaliableMemoryTBK.Text = (availableSize.mem_totalMemoryGB - availableSize.mem_usedMemoryGB) + " ";
        }

        /// <summary>
        /// Stopping the sender makes the timer one-shot. The root-window handlers restart it when a
        /// new refresh is wanted.
        /// </summary>
        private void _UpdateValueTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer senderTimer = sender as DispatcherTimer;
            senderTimer.Stop();

            if (_background == null) return;
            // RunWorkerAsync throws if the worker is still running, so a tick that arrives mid-run
            // is dropped rather than queued.
            if (!_background.IsBusy)
                _background.RunWorkerAsync();
        }

        /// <summary>
        /// Writes into the shared static _thickness. Callers must assign the resulting Margin
        /// values before the next call changes them.
        /// </summary>
        private void SetThickNess(double left, double top, double right, double bottom)
        {
            _thickness.Left = left;
            _thickness.Top = top;
            _thickness.Right = right;
            _thickness.Bottom = bottom;
        }

        /// <summary>
        /// Every size is a base value times StaticTools.PercentWidth or PercentHeight. At a factor
        /// of 1.5, the 32 title font becomes 48. The base values are applied first and the model
        /// and language overrides at the end replace some of them, so that order must be kept. Runs
        /// again on every resolution change.
        /// </summary>
        private void SetUIScale()
        {
            this.StorageTitle.FontSize = 32 * StaticTools.PercentWidth;
            this.StorageTotal.FontSize = 18 * StaticTools.PercentWidth;
            this.StorageUsedTBK.FontSize = 18 * StaticTools.PercentWidth;
            this.AvaliableStorageTBK.FontSize = 26 * StaticTools.PercentWidth;
            this.AvaliableStorageTBK2.FontSize = 20 * StaticTools.PercentWidth;
            this.avaliableStringTBK.FontSize = 16 * StaticTools.PercentWidth;

            this.MemoryTitle.FontSize = 32 * StaticTools.PercentWidth;
            this.MemoryTotal.FontSize = 18 * StaticTools.PercentWidth;
            this.MemoryUsedTBK.FontSize = 18 * StaticTools.PercentWidth;
            this.AvaliableMemoryTBK.FontSize = 26 * StaticTools.PercentWidth;
            this.AvaliableMemoryTBK2.FontSize = 20 * StaticTools.PercentWidth;
            this.avaliableStringTBK2.FontSize = 16 * StaticTools.PercentWidth;

            SetThickNess(40 * StaticTools.PercentWidth, 0, 10 * StaticTools.PercentHeight, 0);
            this.StorageTitle.Margin = _thickness;
            this.MemoryTitle.Margin = _thickness;

            SetThickNess(10 * StaticTools.PercentWidth, 0, 20 * StaticTools.PercentHeight, 0);
            this.StorageTotal.Margin = _thickness;
            this.MemoryTotal.Margin = _thickness;

            // The disk and memory bars, the two used labels and both available stack panels all
            // share this same margin.
            SetThickNess(40 * StaticTools.PercentWidth, 10 * StaticTools.PercentHeight, 40 * StaticTools.PercentHeight, 0);
            this.DiskStorageProgressBar.Margin = _thickness;
            this.DiskStorageProgressBar.Height = 10 * StaticTools.PercentHeight;

            this.DiskMemoryProgressBar.Margin = _thickness;
            this.DiskMemoryProgressBar.Height = 10 * StaticTools.PercentHeight;

            this.StorageUsedTBK.Margin = _thickness;
            this.MemoryUsedTBK.Margin = _thickness;

            this.stackPanelAvaliableStorage.Margin = _thickness;
            this.stackPanelAvaliableMemory.Margin = _thickness;

            // A negative bottom margin, scaled by width, pulls the large available figures down
            // past their own layout slot.
            SetThickNess(0, 0, 0, -3 * StaticTools.PercentWidth);
            this.AvaliableStorageTBK.Margin = _thickness;
            this.AvaliableMemoryTBK.Margin = _thickness;

            SetThickNess(42.85 * StaticTools.PercentWidth, 0, 0, 42.85 * StaticTools.PercentHeight);
            this.ItemTitle.Margin = _thickness;

            // These overrides apply only on the MODEL_DRANELIO model. For es-ES, pt-PT and ru-RU
            // the storage header stacks vertically and the storage total gets the title's left
            // indent. it-IT and ru-RU shrink the title and total fonts.
            if (App.modelName == App.ModelName.MODEL_DRANELIO)
            {
                if (App.strCurLanguage.Contains("es-ES"))
                {
                    this.stackPanelStorage.Orientation = Orientation.Vertical;
                    this.StorageTotal.Margin = new System.Windows.Thickness(40 * StaticTools.PercentWidth, 0, 10 * StaticTools.PercentHeight, 0);
                }
                else if (App.strCurLanguage.Contains("it-IT"))
                {
                    this.StorageTitle.FontSize = 26 * StaticTools.PercentWidth;
                    this.StorageTotal.FontSize = 16 * StaticTools.PercentWidth;

                    this.MemoryTitle.FontSize = 26 * StaticTools.PercentWidth;
                    this.MemoryTotal.FontSize = 16 * StaticTools.PercentWidth;
                }
                else if (App.strCurLanguage.Contains("pt-PT"))
                {
                    this.stackPanelStorage.Orientation = Orientation.Vertical;
                    this.StorageTotal.Margin = new System.Windows.Thickness(40 * StaticTools.PercentWidth, 0, 10 * StaticTools.PercentHeight, 0);
                }
                else if (App.strCurLanguage.Contains("ru-RU"))
                {
                    this.stackPanelStorage.Orientation = Orientation.Vertical;
                    this.StorageTotal.Margin = new System.Windows.Thickness(40 * StaticTools.PercentWidth, 0, 10 * StaticTools.PercentHeight, 0);

                    this.StorageTitle.FontSize = 30 * StaticTools.PercentWidth;
                    this.StorageTotal.FontSize = 18 * StaticTools.PercentWidth;

                    this.MemoryTitle.FontSize = 30 * StaticTools.PercentWidth;
                    this.MemoryTotal.FontSize = 18 * StaticTools.PercentWidth;
                }
            }
        }

        private void RootWindow_ResolutionChangeEvent()
        {
            this.SetUIScale();
        }

        /// <summary>
        /// Stop then Start resets the interval, so repeated calls inside a second still give only
        /// one refresh.
        /// </summary>
        private void RootWindow_InitializedShow()
        {
            _UpdateValueTimer.Stop();
            _UpdateValueTimer.Start();
        }

        /// <summary>
        /// Only a change to visible triggers a refresh; hiding the window leaves any pending tick
        /// running.
        /// </summary>
        private void RootWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (StaticTools.RootWindow.IsVisible)
            {
                _UpdateValueTimer.Stop();
                _UpdateValueTimer.Start();
            }
        }

        /// <summary>
        /// Blocking counterpart of the worker path: drive queries and the memory call run on the
        /// calling thread and write straight to the controls, which must be owned by that thread.
        /// It uses the same truncation, rounding and per-language line-break rules.
        /// </summary>
        private void SetResult()
        {
            ulong freeBytesAvailable = 0;
            ulong totalBytes = 0;
            ulong totalFreeBytes = 0;

            ulong totalAvailable = 0;
            ulong totalSize = 0;
            ulong totalFree = 0;

            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();

            if (drives.Length > 0)
            {
                foreach (var drive in drives)
                {
                    if ((drive.DriveType == System.IO.DriveType.Fixed) && WinUtility.GetDiskFreeSpaceEx(
                        drive.Name,
                         out freeBytesAvailable,
                         out totalBytes,
                         out totalFreeBytes))
                    {
                        totalAvailable += freeBytesAvailable;
                        totalSize += totalBytes;
                        totalFree += totalFreeBytes;
                    }
                }
                this.DiskStorageProgressBar.Maximum = totalSize;
                this.DiskStorageProgressBar.Value = totalSize - totalAvailable;

                ulong totalDiskGB = (totalSize / 1024 / 1024) / 1024;
                ulong usedDiskGB = ((totalSize - totalAvailable) / 1024 / 1024) / 1024;

                this.StorageTotal.Text = totalDiskGB.ToString() + " GB";

                if (App.strCurLanguage.Contains("ko-KR") || App.strCurLanguage.Contains("it-IT") || App.strCurLanguage.Contains("ar-SA"))
                {
                    this.StorageUsedTBK.Text = App.g_strUsed + Environment.NewLine + usedDiskGB.ToString() + " GB";
                }
                else
                {
                    this.StorageUsedTBK.Text = App.g_strUsed + " " + usedDiskGB.ToString() + " GB";
                }
                AvaliableStorageTBK.Text = (totalDiskGB - usedDiskGB) + " ";
            }

            {
                WinUtility.MEMORYSTATUSEX wmiMemory = new WinUtility.MEMORYSTATUSEX();
                if (WinUtility.GlobalMemoryStatusEx(wmiMemory))
                {
                    double totalMemoryGB = Math.Round((wmiMemory.ullTotalPhys / 1024.0 / 1024.0 / 1024.0) * 10.0) / 10.0;
                    this.MemoryTotal.Text = totalMemoryGB.ToString() + " GB";

                    this.DiskMemoryProgressBar.Maximum = wmiMemory.ullTotalPhys;

                    ulong usedMemory = (wmiMemory.ullTotalPhys * wmiMemory.dwMemoryLoad) / 100;
                    this.DiskMemoryProgressBar.Value = usedMemory;

                    double usedMemoryGB = Math.Round(usedMemory / 1024.0 / 1024.0 / 1024.0 * 10.0) / 10.0;
                    if (App.strCurLanguage.Contains("ko-KR") || App.strCurLanguage.Contains("it-IT") || App.strCurLanguage.Contains("ar-SA"))
                    {
                        this.MemoryUsedTBK.Text = App.g_strUsed + Environment.NewLine + usedMemoryGB.ToString() + " GB";
                    }
                    else
                    {
                        this.MemoryUsedTBK.Text = App.g_strUsed + " " + usedMemoryGB.ToString() + " GB";
                    }
                    this.AvaliableMemoryTBK.Text = (totalMemoryGB - usedMemoryGB) + " ";
                }
            }
        }
    }
}
