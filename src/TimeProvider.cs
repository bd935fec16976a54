/*
 * Records the local clock time each time ReceiveDateTimeNow is called.
 */
using System;

public static class TimeProvider
{
    public static DateTime LastReceovedDateTime;

    public static void ReceiveDateTimeNow()
    {
        LastReceovedDateTime = DateTime.Now;
    }
}
