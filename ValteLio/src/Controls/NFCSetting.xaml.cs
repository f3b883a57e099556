/*
 * Launches an NFC logon tool from a fixed install path when the tile is clicked, and closes the
 * root window once the launch succeeds. The NFC check runs twice: once at construction to dim the
 * tile, and again on each click, so a dimmed tile still answers a click with a message. Any
 * exception during the launch is swallowed. A recursive helper searches a folder tree for a file
 * by partial name.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace ValteLio.Controls
{
    public partial class NFCSetting : UserControl
    {
        static string _NFCSettingFullPath = @"C:\Program Files (x86)\BRIVERIA\BRIVERIA NFC Logon\BRIVERIA NFC Logon.exe";

        public NFCSetting()
        {
            InitializeComponent();
            MouseLeftButtonUp += NFCSetting_MouseLeftButtonUp;

            // Half opacity only marks the tile as unavailable; the click handler stays attached.
            if (!StaticTools.HaveNFC())
                nfcGrid.Opacity = 0.5;
        }

        private void NFCSetting_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            LaunchNFCSetting();
        }

        void LaunchNFCSetting()
        {
            try
            {
                if (!StaticTools.HaveNFC())
                {
                    MessageBox.Show("NFC hardware not supported, unable to enable");
                }
                else
                {
                    string filepath = _NFCSettingFullPath;
                    if (File.Exists(filepath))
                    {
                        StaticTools.RunProcessWithShow(filepath, true);
                        // As with the other tiles, the window closes once the tool is launched;
                        // when the tool is missing it stays open.
                        StaticTools.RootWindow.SetClose();
                    }
                    else
                    {
                        MessageBox.Show("NFCSetting does not exist");
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Searches depth-first: the files in a folder are checked before any subfolder, and the
        /// first full path that contains wantFileName anywhere wins, even when the match is in a
        /// folder name. It returns null when nothing matches or a folder can't be listed.
        /// </summary>
        static string ApplyAllFiles(string folder, string wantFileName)
        {
            string path = null;
            try
            {
                foreach (var p in Directory.GetFiles(folder))
                {
                    if (p.Contains(wantFileName))
                    {
                        path = p;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(path))
                {
                    foreach (var p in Directory.GetDirectories(folder))
                    {
                        try
                        {
                            path = ApplyAllFiles(p, wantFileName);
                        }
                        catch { }

                        if (!string.IsNullOrEmpty(path))
                            break;
                    }
                }
            }
            catch
            {
            }

            return path;
        }

    }
}
