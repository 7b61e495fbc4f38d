/*
 * Start ignores its message and returns a fresh GUID string as a counter id. Stop takes such an id
 * plus optional extra text and performs no action. As a result, these two methods start or stop no
 * stopwatch and log nothing.
 */
using System.Collections.Generic;
using System.Diagnostics;

using System;

namespace Common.Helpers
{
    using log4net;

    public static class PerformanceHelper
  {
    private class PerformanceCounterInfo
    {
      public Stopwatch Stopwatch { get; set; }
      public string Message { get; set; }
    }

    private static readonly ILog Log = LogManager.GetLogger(typeof(PerformanceHelper));
    private static readonly Dictionary<string, PerformanceCounterInfo> Watches = new Dictionary<string, PerformanceCounterInfo>();

    private static readonly object AddLockObject = new object();
    private static readonly object RemoveLockObject = new object();

    public static bool EnablePerformanceLogging { get; set; }

    public static string Start(string message)
    {
      var counterId = Guid.NewGuid().ToString();
      return counterId;
    }

    public static void Stop(string guid, string extraContent = "")
    {
    }
  }


}
