namespace CybeTra.Core.Exceptions;

/// <summary>
/// Exception that wraps unhandled exceptions.
/// </summary>
public class UnhandledException : Exception
{
    /// <summary>
    /// Gets the inner exception.
    /// </summary>
    public new Exception InnerException { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="UnhandledException"/> class.
    /// </summary>
    /// <param name="innerException">The inner exception that caused this unhandled exception.</param>
    public UnhandledException(Exception innerException)
        : base(null, innerException)
    {
        // This property hides Exception.InnerException. The base value is also set through the base
        // constructor, so code reading it through an Exception reference sees the same exception.
        InnerException = innerException;
    }
}
