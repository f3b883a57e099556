using System.Windows;

namespace ValteLio
{
    /// <summary>
    /// Handed to the MaxxAudio dialog by the window that opens it.
    /// </summary>
    public interface IMaxxAudioOperation
    {
        void SetUIScale(Window window);
    }
}
