// Stand-in for GemBox.Spreadsheet's licensing, which cannot be had here. The free licence is the
// only one, and nothing here ever reaches its limit.
using System;

namespace GemBox.Spreadsheet
{
    public enum FreeLimitReachedAction
    {
        ThrowException,
        Stop,
        ContinueAsTrial
    }

    public class FreeLimitReachedEventArgs : EventArgs
    {
        public FreeLimitReachedAction FreeLimitReachedAction { get; set; }
    }

    public static class SpreadsheetInfo
    {
        public static event EventHandler<FreeLimitReachedEventArgs> FreeLimitReached;

        public static void SetLicense(string pKey)
        {
        }
    }
}
