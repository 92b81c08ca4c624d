using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

/// <summary>
/// Adds Task/Awaiter method extensions
/// </summary>
public static class AwaitExtensions {
  /// <summary>
  /// Task Awaiter for asynchronous processes
  /// </summary>
  /// <param name="process">Process to await</param>
  /// <returns>Awaiter yielding the exit code of the process</returns>
  public static TaskAwaiter<int> GetAwaiter(this System.Diagnostics.Process process) {
    var tcs = new TaskCompletionSource<int>();

    // Exited is raised only when this is enabled.
    process.EnableRaisingEvents = true;
    process.Exited += (s, e) => tcs.TrySetResult(process.ExitCode);

    // Checked after subscribing so an earlier exit is not missed; TrySetResult ignores the second
    // result.
    if (process.HasExited) {
      tcs.TrySetResult(process.ExitCode);
    }

    return tcs.Task.GetAwaiter();
  }

  /// <summary>
  /// Catches exceptions inside async functions called without await
  /// </summary>
  /// <param name="task">Task to evaluate</param>
  [DebuggerStepThrough]
  public static async void WrapErrors(this Task task) {
    await task;
  }
}
