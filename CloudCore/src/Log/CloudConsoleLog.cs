/*
 * Logs by writing each message as its own line to the console.
 */
using System;

namespace CloudCore.Log
{
    /// <summary>
    /// 控制台日志
    /// </summary>
    public class CloudConsoleLog : ICloudLog
    {
        public void PrintLogMessage(string logMessageV)
        {
            Console.WriteLine(logMessageV);
        }
    }
}
