using System.Globalization;

namespace ValteLio
{
    /// <summary>
    /// Turns an "hh:mm" time into display text: "01:23" gives "1h 23m". Null, empty or
    /// unreadable text gives an empty string.
    /// </summary>
    public class DateTimeStrParser
    {
        private string _outputStr = string.Empty;

        public string OutputStr
        {
            get { return _outputStr; }
        }

        public DateTimeStrParser(string timeStr)
        {
            if (string.IsNullOrEmpty(timeStr))
                return;

            string[] parts = timeStr.Trim().Split(':');
            int hours, minutes;
            if (parts.Length == 2
                && int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out hours)
                && int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out minutes)
                && minutes < 60)
            {
                _outputStr = hours + "h " + minutes + "m";
            }
        }
    }
}
