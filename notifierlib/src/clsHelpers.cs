/*
 * Extension helpers that format elapsed time from a DateTime start or a Stopwatch as
 * hours:minutes:seconds:milliseconds, and that run an action on a WinForms control's UI thread.
 */
using System;

using System.Windows.Forms;

using System.Diagnostics;
using System.Runtime.Serialization.Json;

public static class TimeSpanExtensionMethods
{
    public static string GetTimeSpanEx(this DateTime dtStart)
    {
        TimeSpan span = DateTime.Now.Subtract(dtStart);
        // Fields are not zero-padded and whole days are dropped, so an elapsed time of 1 day 2 h 5
        // min 3 s prints "2:5:3:…".
        return $"{span.Hours}:{span.Minutes}:{span.Seconds}:{span.Milliseconds}";
    }

    public static string GetTimeSpanEx(this Stopwatch stopWatch)
    {
        TimeSpan time = stopWatch.Elapsed;
        return $"{time.Hours}:{time.Minutes}:{time.Seconds}:{time.Milliseconds}";
    }

    public static string GetTimeSpanWithDays(this Stopwatch stopWatch)
    {
        TimeSpan time = stopWatch.Elapsed;
        return $"\tDays:\t{time.Days}, \tTime:\t{time.Hours}:{time.Minutes}:{time.Seconds}:{time.Milliseconds}";

    }

}

public static class ControlExtensions
{
    public static void UIThread(this Control @this, Action code)
    {
        // For a null or disposed control, the action is not run at all.
        if (@this == null || @this.IsDisposed)
            return;

        // Invoke blocks the caller until the action has run on the thread that owns the control.
        if (@this.InvokeRequired)
            @this.Invoke(code);
        else
            code();
    }
}
