using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace SolviVik
{ 
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //--- Variables ---
        Control Control;
        /// <summary>
        /// Static and shared with the worker thread in Control, which writes sizes into these rows
        /// in place.
        /// </summary>
        public static List<Row> List = new List<Row>();

        /// <summary>
        /// Creation of the instance
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // A plain List raises no change events, so every change to it has to be followed by
            // Items.Refresh.
            ListView_Explorer.ItemsSource = List;  //The GUI list will be linked to the Row-objects in the list.
            Control = new Control(this);  //GUI specific methods for all other actions.
            // Setting the text raises TextChanged, which performs the first listing.
            TextBox_Path.Text = "C:\\";  //Default path. Will trigger the method SetPath in Control through the Event->TextChanged.
        }

        /// <summary>
        /// Catch anytime the Textbox is changed by for example (user changes it, 'Double click' or 'Up button')
        /// </summary>
        private void TextBox_Path_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keystroke fires this; a partial path that does not exist is passed to SetPath,
            // which ignores it.
            if(TextBox_Path.Text != "")  //If we delete the entire path we do not want to execute any action.
                Control.SetPath(TextBox_Path.Text);  //Sets the path. If the path is invalid it will fall back on the previous path.
        }

        /// <summary>
        /// Adds a row to the GUI.
        /// </summary>
        /// <param name="Row">The row you want to add.</param>
        public void AddRow(Row Row)
        {
            List.Add(Row);  //Adds the new Row to the list so that it will be seen in the GUI.
            // Refreshing once per added row means a folder with N entries triggers N redraws.
            ListView_Explorer.Items.Refresh();   //Refreshes the GUI
        }

        /// <summary>
        /// Clears the GUI-lists (ListView_Explorer).
        /// </summary>
        public void Clear()
        {
            List.Clear();
            ListView_Explorer.Items.Refresh();  //Refreshes the GUI.
        }

        /// <summary>
        /// Catch anytime a row in Explorer is selected.
        /// </summary>
        private void ListView_Explorer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Row Selection = (Row)ListView_Explorer.SelectedItem;  //The selected item.
            // Clearing and refilling the list resets the selection to null, which raises this
            // event; only a real row is followed.
            if (Selection != null)  //If selection actually happended (If refreshment of the GUI caused a selection, it will be ignored).
            {
                // Name is relative to the current path, and AddToPath ignores it when it is a
                // file.
                Control.AddToPath(Selection.Name);  //Visits the directory.
            }
        }
        
        /// <summary>
        /// Catch anytime the 'Up' button is clicked.
        /// </summary>
        private void Button_Up_Click(object sender, RoutedEventArgs e)
        {
            Control.DirectoryUp();  //Goes up in the current path.
        }

        /// <summary>
        /// Catch anytime the window closes.
        /// </summary>
        private void Window_MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The worker is a background thread as well, so aborting it here also stops the timer
            // from refreshing once the window has closed.
            Control.CloseThread();  //The thread needs to close so that the program can end.
        }
    }

    /// <summary>
    /// An object that keeps track of one folder or file in the current directory. Info:A Row is linked to an item in the GUI (ListView_Explorer).
    /// </summary>
    public class Row
    {
        //--- Variables ---
        public string Name { get; set; }
        public string Size { get; set; }
        public string SizeClear { get; set; }
        public string Path { get; set; }
        public bool IsFile { get; set; }
    }
}
