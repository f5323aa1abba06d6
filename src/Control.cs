using System.Windows;
using System.Collections.Generic;
using System.Threading;
using System;
using System.Windows.Threading;

namespace SolviVik
{
    /// <summary>
    /// All the neccesary methods that are used from the GUI to do File Explorer specific actions.
    /// </summary>
    class Control
    {
        //--- Variables ---
        MainWindow MainWindow;
        /// <summary>
        /// Started anew on each listing; a listing that starts while an earlier one is still
        /// running aborts the earlier thread before it replaces this reference.
        /// </summary>
        Thread DirectorySizeThread;
        static DispatcherTimer DirectorySizeTimer;
        /// <summary>
        /// Set by the worker thread and cleared by the timer on the UI thread; the timer only
        /// redraws the list while this or GotAllSizes is true.
        /// </summary>
        static bool ListChanged = false;
        static bool GotAllSizes = false;
        /// <summary>
        /// Every worker runs the static ComputeSubDirectorySizes, so it reads the shared static
        /// MainWindow.List rather than anything of this instance.
        /// </summary>
        ThreadStart ThreadStart = new ThreadStart(ComputeSubDirectorySizes);
        string Path = "";

        /// <summary>
        /// Creation of the instance.
        /// </summary>
        public Control(MainWindow MainWindow)
        {
            // SystemIdle priority means a tick only runs once the dispatcher has no other pending
            // work, so redraws never hold up user input.
            DirectorySizeTimer = new DispatcherTimer(DispatcherPriority.SystemIdle);  //DispatcherPriority is a processing priority in the queue.
            DirectorySizeTimer.Tick += RefreshListView;  //Will be executed when time has passed.
            DirectorySizeTimer.Interval = TimeSpan.FromMilliseconds(10);  //10 milliseconds.
            this.MainWindow = MainWindow;
        }

        /// <summary>
        /// Sets the path to the path of the directory which will be used for future actions.
        /// </summary>
        /// <param name="NewPath">The new path that will be set.</param>
        /// <returns>The path</returns>
        public string SetPath(string NewPath)
        {
            if(System.IO.Directory.Exists(NewPath))  //If the new path actually exists.
            {
                string OldPath = Path;
                Path = NewPath;

                // A trailing backslash is kept so that Name can be cut from a full entry path by
                // Path.Length, and so that Path + Additional forms a valid child path.
                if(Path.Substring(Path.Length - 1) != @"\")
                    Path += @"\";  //Add an slash if it does not exist in the path.

                // The path is set before listing because ListCurrentDirectory reads the field; on
                // failure the field goes back, and the button state below follows the path that stands.
                if (!ListCurrentDirectory())  //Lists the directories and files in the current directory.
                    Path = OldPath;  //Sets the the old path as the path is the new path failed (for example we don't have access to the directory).

                // The last backslash of a drive root such as "C:\" is at index 2, so going up is
                // only enabled below the root.
                MainWindow.Button_Up.IsEnabled = Path.LastIndexOf(@"\") > 2;  //The up button in the GUI will be enabled/disabled.
            }

            return Path;
        }

        /// <summary>
        /// Adds one additional directory to the path as we select a folder in the GUI and want to go further into it.
        /// </summary>
        /// <param name="Additional">The name of the directory which we will select and go into.</param>
        public void AddToPath(string Additional)
        {
            if (!System.IO.Directory.Exists(Path + Additional))  //If it actually exists.
                return;

            // The path is not changed here; setting the text raises TextChanged, which calls
            // SetPath, so navigation always runs through a single route.
            MainWindow.TextBox_Path.Text = Path + Additional;  //Changes the text of the Textbox in the GUI which will call the method SetPath on the new value (TextBox Text Changed event).
        }

        /// <summary>
        /// Lists all the directories and files in the path which was previously set in the method SetPath().
        /// </summary>
        /// <returns>Returns if the listing was successful.</returns>
        public bool ListCurrentDirectory() { return ListDirectory(Path); }

        /// <summary>
        /// Lists all the directories and files in the path given.
        /// </summary>
        /// <param name="Path">The path that will be listed.</param>
        /// <returns>Returns if the listing was successful.</returns>
        public bool ListDirectory(string Path)
        {
            try {
                // Both arrays are read before the list is cleared, so an access failure leaves the
                // current listing shown.
                string[] Directories = System.IO.Directory.GetDirectories(Path);  //Gets the path of all directories in the given path.
                string[] Files = System.IO.Directory.GetFiles(Path);  //Gets the path of all files in the given path.

                CloseThread();  //Stops the worker of the earlier listing before its rows are cleared.
                MainWindow.Clear();  //Clears the current list in the GUI.

                foreach(string Directory in Directories)  //All directories.
                    MainWindow.AddRow(new Row{Name = Directory.Substring(Path.Length), Size = "...", SizeClear = "...", Path = Directory, IsFile = false});

                foreach (string File in Files)  //All files.
                    MainWindow.AddRow(new Row{Name = File.Substring(Path.Length), Size = new System.IO.FileInfo(File).Length.ToString(), SizeClear = SizeToString(new System.IO.FileInfo(File).Length), Path = File, IsFile = true});
                
                DirectorySizeThread = new Thread(ThreadStart);  //Calculates the size of every sub directory in the list.
                DirectorySizeThread.Priority = ThreadPriority.Highest;  //We want to highest priority possible (was neccesary for some reason).
                DirectorySizeThread.IsBackground = true;  //We want the thread to be able to end even if it is still running after the application has been closed.
                GotAllSizes = false;
                DirectorySizeThread.Start();

                DirectorySizeTimer.Start();  //Will refresh the GUI after it has been were computed.
            }
            catch (Exception Exception) {
                MessageBox.Show(Exception.Message);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Goes to the directory of the current directory.
        /// </summary>
        public void DirectoryUp()
        {
            if (Path.LastIndexOf(@"\") <= 2)  //If path is the main driver letter.
                return;

            // For "C:\a\b\" the inner Substring drops the final backslash, giving "C:\a\b", and
            // cutting before its last backslash gives "C:\a".
            string NewPath = Path.Substring(0, Path.Substring(0, Path.Length - 1).LastIndexOf(@"\"));  //Removes the last directory in the current path.
            // Going up from "C:\a" gives "C:", which is the drive's current directory rather than
            // its root, so the backslash is put back.
            if (NewPath.Length == 2 && NewPath.Substring(1, 1) == ":")  //If it is the main drive, we have to add a '\' to the end of it.
                NewPath += @"\";
                
            MainWindow.TextBox_Path.Text = NewPath;  //Changes the text in the GUI which will make it go to the new path.
        }

        /// <summary>
        /// Computes the size of the sub-directories of the directories and files in the current path. This function will be called from a thread.
        /// </summary>
        public static void ComputeSubDirectorySizes()
        {
            // Runs off the UI thread while reading the shared list; a new listing aborts this
            // worker before it clears or refills the list.
            for (int i = 0; i < MainWindow.List.Count; i++)  //For every directory and file.
            {
                if (MainWindow.List[i] != null && !MainWindow.List[i].IsFile)  //Only if it is a directory (so if it is not a file).
                {
                    try {
                        // Set before the size is written, so a tick that falls between the two
                        // writes leaves a later refresh that picks up the rest.
                        ListChanged = true;  //We want the GUI to be refreshed every (the Timer.Interval).
                        // DirectorySize walks the whole tree, and the next line walks it a second
                        // time to fill SizeClear.
                        MainWindow.List[i].Size = DirectorySize(MainWindow.List[i].Path).ToString();  //Computes the size of the directory and writes it in the list.
                        MainWindow.List[i].SizeClear = SizeToString(DirectorySize(MainWindow.List[i].Path));  //Does the same but as GB/MB etc...
                    }
                    catch (Exception) { }  //Probably does not have rights to compute the size of this directory or something similar.
                }
            }

            // Read by the timer, which stops itself on the first tick that sees this flag.
            GotAllSizes = true;
        }

        /// <summary>
        /// Computes the size of the given directory.
        /// </summary>
        /// <param name="Path">The Path of the Directory.</param>
        /// <returns>The Size of the Directory in bytes.</returns>
        private static long DirectorySize(string Path)
        {
            long TotalBytes = 0;

            try{
                string[] SubDirectories = System.IO.Directory.GetDirectories(Path);  //Gets the path of all directories in the given path.
                string[] Files = System.IO.Directory.GetFiles(Path);  //Gets the path of all files in the given path.

                foreach(string SubDirectory in SubDirectories)  //For every sub directory.
                {
                    try{
                        // Recurses into every level; a directory that cannot be read adds 0
                        // instead of ending the whole sum, so the total can come out low.
                        TotalBytes += DirectorySize(SubDirectory);  //Adds the size of the sub directory. (Calls the method over and over again for all sub directories).
                    }
                    catch (Exception) { }  //Probably does not have rights to compute the size of this directory.
                }

                foreach (string File in Files)  //For all files.
                {
                    try{
                        TotalBytes += new System.IO.FileInfo(File).Length;  //Adds the length of the file to the sum.
                    }
                    catch (Exception) { }  //Probably does not have rights to compute the size of this file.
                }
            }
            catch (Exception) { }  //Probably does not have rights to compute the size of this directory.

            return TotalBytes;
        }
        
        /// <summary>
        /// Refresh the GUI.
        /// </summary>
        private void RefreshListView(object Sender, EventArgs E)
        {
            if (!ListChanged && !GotAllSizes)  //No need to refresh the GUI if no changes to the list has been done and sizes are still being computed.
                return;

            // Items.Refresh is called because Row raises no change notifications, so the view does
            // not pick up the new sizes by itself.
            MainWindow.ListView_Explorer.Items.Refresh();  //Refreshes the GUI.
            ListChanged = false;

            if (GotAllSizes)  //We have not need to refresh the GUI any more.
            {
                // Sizes still written after ListChanged was cleared above would otherwise not
                // show, which is why a final refresh follows.
                CloseThread();
                DirectorySizeTimer.Stop();
                MainWindow.ListView_Explorer.Items.Refresh();  //We need to refresh one more time to get the last changes done to the GUI.
            }   
        }
        
        /// <summary>
        /// Stop the thread neccesary to calculate the sizes of the sub-directories in the list.
        /// </summary>
        public void CloseThread()
        {
            GotAllSizes = true;
            if (DirectorySizeThread == null)  //The thread has already been stopped.
                return;
            // Thread.Abort raises ThreadAbortException inside the worker at whatever point it has
            // reached.
            DirectorySizeThread.Abort();  //Sends a signal to the thread to end.
            DirectorySizeThread = null;
        }
        
        /// <summary>
        /// Converts a size in bytes to the highest one of KB(Kilobytes), MB(Megabytes) or GB (Gigabytes).
        /// </summary>
        /// <param name="Size">The size in bytes which will be converted to KB, MB or GB together with the value of those.</param>
        /// <returns>The size in the highest single unit. For example 534387332 bytes returns '0.53 GB' whilst 6745123 bytes return '6.75 MB'.</returns>
        private static string SizeToString(long Size)
        {
            // Anything above 100,000,000 bytes is shown in GB, so 534387332 gives 0.53 GB; each
            // unit takes over once the value reaches 0.1 of it.
            if(Size > 100000000) //Gigabytes (GB).
            {
                return Math.Round(Size / 1000000000.0, 2).ToString() + " GB";  //Rounds the number to only include two decimals.
            }

            if(Size > 100000)  //Megabytes (MB).
            {
                return Math.Round(Size / 1000000.0, 2).ToString() + " MB";  //Rounds the number to only include two decimals.
            }

            if(Size > 100)  //Kilobytes (kB).
                return Math.Round(Size / 1000.0, 2).ToString() + " kB";

            // 100 bytes or fewer are shown as a bare number with no unit.
            return Size.ToString();  //Bytes.
        }
    }
}
