/*
 * Shows a launch tile that can turn over in 3D and, once the turn ends, starts the program at
 * AppPath and closes the root window. Setting ImagePath rebuilds the tile through the property's
 * changed callback. AppPath is read only when the turn finishes, so changing it needs no rebuild.
 */
using ContentControl3DLib;
using System.Windows;
using System.Windows.Controls;
using ValteLio.Controls;

namespace ValteLio.Controls
{
  public partial class LaunchControl : UserControl
  {
    public string AppPath
    {
      get { return (string)GetValue(AppPathProperty); }
      set { SetValue(AppPathProperty, value); }
    }

    public string ImagePath
    {
      get { return (string)GetValue(ImagePathProperty); }
      set
      {
        // The property's changed callback rebuilds the tile, so XAML and bindings rebuild it too.
        SetValue(ImagePathProperty, value);
      }
    }

    public static DependencyProperty AppPathProperty =
            DependencyProperty.Register("AppPath",
                typeof(string), typeof(LaunchControl), new PropertyMetadata(null));

    /// <summary>
    /// WPF raises the changed callback only when the value differs, so assigning the same image
    /// path again does not rebuild the tile.
    /// </summary>
    public static DependencyProperty ImagePathProperty =
            DependencyProperty.Register("ImagePath",
                typeof(string), typeof(LaunchControl), new PropertyMetadata(null, (d, e) => ((LaunchControl)d).SettingUpdateImage()));

    public LaunchControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Each call replaces the tile in mainGrid.
    /// </summary>
    public void SettingUpdateImage()
    {
      // Both faces start from the same image in the application's Images folder, and only
      // Power.jpg gets a separate back image; a null ImagePath yields a path that ends at the
      // folder itself.
      string frontPath = "pack://application:,,,../Images/" + ImagePath;
      string backPath = "pack://application:,,,../Images/" + ImagePath;
      //Hardcoded
      if (ImagePath == "Power.jpg")
      {
        backPath = "pack://application:,,,../Images/PowerRotate.jpg";
      }

      SettingControl3D curContentControl3D = new SettingControl3D();
      SettingFrontSideControl curSettingFContent = new SettingFrontSideControl();

      curSettingFContent.SetContentValue(frontPath);
      curContentControl3D.Content = curSettingFContent;
      SettingFrontSideControl curSettingBContent = new SettingFrontSideControl();
      curSettingBContent.SetContentValue(backPath);
      curContentControl3D.BackContent = curSettingBContent;
      curContentControl3D.AnimationLength = 300;

      // Clearing first keeps a single tile in the grid, and the rotation handler is attached only
      // to the new tile.
      mainGrid.Children.Clear();
      mainGrid.Children.Add(curContentControl3D);
      curContentControl3D.RotationFinishEvent += curContentControl3D_RotationFinishEvent;
    }

    /// <summary>
    /// When the tile has turned, AppPath is started and the root window closes.
    /// </summary>
    private void curContentControl3D_RotationFinishEvent()
    {
      StaticTools.RunProcessWithShow(AppPath, true);
      StaticTools.RootWindow.SetClose();
    }
  }
}
