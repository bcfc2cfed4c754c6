namespace Soltarix.Core.Diagnostics;

/// <summary>
/// Writes dated lines to the log folder and to memory. Logging never throws: a failed write
/// must not turn into a second error.
/// </summary>
public sealed class FileLogger(string logDirectory, MemoryLog memory)
{
    private readonly object _gate = new();

    public void Info(string message) => Write("INFO", message);

    public void Warn(string message) => Write("WARN", message);

    public void Error(string message, Exception exception) => Write("ERROR", $"{message} {exception}");

    private void Write(string level, string message)
    {
        string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {message}";
        memory.Add(line);
        lock (_gate)
        {
            try
            {
                File.AppendAllText(Path.Combine(logDirectory, "soltarix.log"), line + Environment.NewLine);
            }
            catch (Exception)
            {
                // The memory log still holds the line.
            }
        }
    }
}

/// <summary>
/// The most recent log lines, for the diagnostics report.
/// </summary>
public sealed class MemoryLog(int capacity = 100)
{
    private readonly Queue<string> _lines = new();

    public void Add(string line)
    {
        lock (_lines)
        {
            _lines.Enqueue(line);
            if (_lines.Count > capacity)
            {
                _lines.Dequeue();
            }
        }
    }

    public string Describe()
    {
        lock (_lines)
        {
            return _lines.Count == 0 ? "  (empty)" : string.Join(Environment.NewLine, _lines);
        }
    }
}
