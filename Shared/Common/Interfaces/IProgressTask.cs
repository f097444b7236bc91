using Shared.Common.Common;

namespace Shared.Common.Interfaces
{
    /// <summary>
    /// Interface for a task that can be executed with progress reporting
    /// </summary>
    public interface IProgressTask
    {
        /// <summary>
        /// Executes the task with the specified progress reporter
        /// </summary>
        /// <param name="progress">The progress reporter</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>The task</returns>
        Task ExecuteAsync(IProgress<ProgressReport> progress, CancellationToken cancellationToken);

        /// <summary>
        /// Indicates whether the task supports cancellation
        /// </summary>
        bool SupportsCancellation { get; }
    }
}
