/*
 * Asks an external console tool for the audio enhancement state and caches what it reports. Update
 * starts the command "MaxxAudioConsole64.exe get" on a background ADBWorker. The worker's success
 * callback parses the output for an on/off flag and a sound-mode digit, stores them in the On and
 * CurrType fields, and raises the event. A reply without the flag, or one that throws while being
 * parsed, reruns the command, up to five times in a row.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace ValteLio.Controls
{
    public class MaxxAudioGetValueManager
    {
        private bool _on;

        public bool On
        {
            get { return _on; }
        }

        private EMaxxAudioType _currType;

        public EMaxxAudioType CurrType
        {
            get { return _currType; }
        }

        public delegate void MaxxAudioGetValueManagerCallBackHandler();

        public event MaxxAudioGetValueManagerCallBackHandler MaxxAudioGetValueManagerCallBackEvent;

        public void Update()
        {
            GetMaxxAudioTypeCMD();
        }

        private void GetMaxxAudioTypeCMD()
        {
            ADBWorker worker = new ADBWorker();
            worker.SuccessCallback = GetMaxxAudioTypeResult;
            worker.Timeout = 10000;
            worker.WorkerSupportsCancellation = true;
            // Sets the working directory to the entry assembly's folder before a relative
            // executable name is run. The change applies to the whole process.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
            string cmd = "MaxxAudioConsole64.exe get";
            worker.RunWorkerAsync(cmd);
        }

        string _audioOnOffKeyWord = "AudioOnOff:";
        string _soundModeKeyWord = "SoundMode:";
        /// <summary>
        /// Counts consecutive retries. It is reset to zero only by a reply that contains the on/off
        /// keyword.
        /// </summary>
        int repeatCount;
        private void GetMaxxAudioTypeResult(object result)
        {
            try
            {
                string resultString = (string)result;
                int index = resultString.IndexOf(_audioOnOffKeyWord);
                if (index >= 0)
                {
                    // Only the single character after the keyword is read: "AudioOnOff:1" gives
                    // "1". Any other character means off, and CurrType then keeps its previous
                    // value.
                    string on = resultString.Substring(index + _audioOnOffKeyWord.Length, 1);

                    _on = on == "1";
                    if (_on)
                    {
                        index = resultString.IndexOf(_soundModeKeyWord);
                        string curr = resultString.Substring(index + _soundModeKeyWord.Length, 1);
                        switch (curr)
                        {
                            case "1":
                                _currType = EMaxxAudioType.music;
                                break;
                            case "2":
                                _currType = EMaxxAudioType.gaming;
                                break;
                            case "3":
                                // Mode 3 maps to recording or speech depending on the shared
                                // StaticTools.SetRecording flag.
                                _currType = StaticTools.SetRecording ? EMaxxAudioType.recoding : EMaxxAudioType.speech;
                                break;
                            case "4":
                                _currType = EMaxxAudioType.recoding;
                                break;
                            // Any other character, including "0", maps to movie.
                            default:
                                _currType = EMaxxAudioType.movie;
                                break;
                        }
                    }
                    repeatCount = 0;
                    MaxxAudioGetValueManagerCallBackHandler handler = MaxxAudioGetValueManagerCallBackEvent;
                    if (handler != null)
                        handler();
                }
                else
                {
                    // After five retries the request is dropped, and subscribers are not notified.
                    if (repeatCount < 5)
                    {
                        repeatCount++;
                        GetMaxxAudioTypeCMD();
                    }
                }
            }
            catch
            {
                if (repeatCount < 5)
                {
                    repeatCount++;
                    GetMaxxAudioTypeCMD();
                }
            }
        }
    }
}
