namespace ValteLio.Controls
{
    /// <summary>
    /// A side of a setting tile: FrontSideControl showing one image.
    /// </summary>
    public class SettingFrontSideControl : FrontSideControl
    {
        public void SetContentValue(string imageUri)
        {
            SetContentValue(null, imageUri);
        }
    }
}
