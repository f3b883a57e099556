/*
 * Shows an app tile as a 3D control with an image on its front and back, and launches the app once
 * the control's rotation animation ends. SetImage has to run first, because it builds the 3D
 * control, adds it to the grid and hooks up the rotation-finished handler. If a file exists at
 * LaunchPath, that handler starts it as a process. Otherwise it types AppName into the Start menu
 * with simulated keystrokes. Either way it raises LaunchAppFinishEvent afterwards.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using ContentControl3DLib;
using System.IO;
using System.Threading;
using System.Diagnostics;

using System.Media;
using System.Windows.Threading;

namespace ValteLio.Controls
{
    public partial class AppControl : UserControl
    {
        public AppControl()
        {
            InitializeComponent();
        }

        public delegate void LaunchAppFinishHandler();
        public event LaunchAppFinishHandler LaunchAppFinishEvent;

        public delegate void RotateFinishHandler(AppControl control);


        #region property
        private string _appName;
        public string AppName
        {
            get { return _appName; }
            set { _appName = value; }
        }


        private string _foregroundImagePath;
        public string ForegroundImagePath
        {
            get { return _foregroundImagePath; }
            set { _foregroundImagePath = value; }
        }

        private string _backgroundImagePath;
        public string BackgroundImagePath
        {
            get { return _backgroundImagePath; }
            set { _backgroundImagePath = value; }
        }

        private string _launchPath;
        public string LaunchPath
        {
            get { return _launchPath; }
            set { _launchPath = value; }
        }

        private string _oriDirectory;
        public string OriDirectory
        {
            get { return _oriDirectory; }
            set { _oriDirectory = value; }
        }

        private int _index;
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }        
        #endregion

        /// <summary>
        /// Stores both paths and adds a new 3D control to mainGrid on every call, so calling it
        /// twice stacks two controls, each with its own rotation handler.
        /// </summary>
        public void SetImage(string foregroundImagePath, string backgroundImagePath)
        {
            _foregroundImagePath = foregroundImagePath;
            _backgroundImagePath = backgroundImagePath;

            ContentControl3D curContentControl3D = new ContentControl3D();

            FrontSideControl curForeFrontSideControl = new FrontSideControl();
            curForeFrontSideControl.SetContentValue(_appName, foregroundImagePath);
            curContentControl3D.Content = curForeFrontSideControl;

            FrontSideControl curBackgroundFrontSideControl = new FrontSideControl();
            curBackgroundFrontSideControl.SetContentValue(_appName, backgroundImagePath);
            curContentControl3D.BackContent = curBackgroundFrontSideControl;

            curContentControl3D.AnimationLength = 300;
            mainGrid.Children.Add(curContentControl3D);

            curContentControl3D.RotationFinishEvent += curContentControl3D_RotationFinishEvent;  
        }

        private void curContentControl3D_RotationFinishEvent()
        {
            // This branch runs only when no file exists at LaunchPath (a null or empty path counts
            // as missing) and AppName is set. If both tests fail, nothing runs and no event is
            // raised.
            if (!File.Exists(_launchPath) && !string.IsNullOrEmpty(AppName))
            {
                GSensorKeyboardEventHelper.do_window_plus_d();
                // Each Sleep blocks the thread that raised the rotation event for 500 ms, which
                // gives the shell time between the key combinations.
                System.Threading.Thread.Sleep(500);

                GSensorKeyboardEventHelper.do_Ctrl_plus_ESC();
                System.Threading.Thread.Sleep(500);

                char[] charArray = AppName.ToArray<char>();
                for (int i = 0; i < charArray.Length; i++)
                {
                    string key = charArray[i].ToString();
                    // SendKeys treats these characters as commands, so each one is wrapped in
                    // braces to be typed literally. For example, "C++" is sent as C, {+}, {+}.
                    if ("+^%~(){}[]".IndexOf(charArray[i]) >= 0)
                    {
                        key = "{" + key + "}";
                    }
                    System.Windows.Forms.SendKeys.SendWait(key);
                }

                System.Windows.Forms.SendKeys.SendWait("{ENTER}");

                if (LaunchAppFinishEvent != null)
                {
                    LaunchAppFinishEvent();
                }
            }
            else if (File.Exists(_launchPath))
            {
                GSensorKeyboardEventHelper.do_window_plus_d();
                // Sets the current directory of the whole process to the executable's folder
                // before starting it. It stays changed after the launch.
                System.IO.Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(_launchPath));
                // The returned Process object, if any, is disposed at once; this does not stop the
                // started program.
                System.Diagnostics.Process.Start(_launchPath)?.Dispose();
                if (LaunchAppFinishEvent != null)
                {
                    LaunchAppFinishEvent();
                }
            }           
        }
    }
}
