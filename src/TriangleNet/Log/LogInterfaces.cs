/*
 * Logging contracts: a timestamped, leveled log item and a generic log that stores items and
 * offers info, warning and error shortcuts.
 */
using System;
using System.Collections.Generic;

namespace TriangleNet.Log
{
    public interface ILogItem
    {
        DateTime Time { get; }
        LogLevel Level { get; }
        string Message { get; }
        string Info { get; }
    }

    public interface ILog<T> where T : ILogItem
    {
        void Add(T item);
        void Clear();

        void Info(string message);
        void Error(string message, string info);
        void Warning(string message, string info);

        IList<T> Data { get; }
        LogLevel Level { get; }
    }

    /// <summary>
    /// Levels rise in severity from Info at 0 to Error at 2.
    /// </summary>
    public enum LogLevel
    {
        Info = 0,
        Warning = 1,
        Error = 2,
    }
}
