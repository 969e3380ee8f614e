using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Threading;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;

namespace Bentley.UI.Interop
{
/// <summary>
/// Exception class for module load errors
/// It helps to report errors with messaging that is suitable for this error
/// </summary>
[Serializable]
class ModuleLoadException : Exception
    {
    // a nested exception occurreded after a primary exception message
    // we need to include this nested message into primary message because
    // this kind messages mostly inform that module's DllMain failed to execute and 
    // this is critical information because it indicates what really provoked problems
    /// <summary>
    /// nested exception occurred during initialization sequence
    /// </summary>
    public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

    // common part of serialization ctor
    /// <summary>
    /// Serialization constructor
    /// </summary>
    /// <param name="info">Serialization info</param>
    /// <param name="context">Streaming context</param>
    protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context) { }

    /// <summary>
    /// Constructor with innerException parameter
    /// </summary>
    /// <param name="message">Primary message</param>
    /// <param name="innerException">inner or nested exception</param>
    public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }

    /// <summary>
    /// Constructor with only message will wrap it into ModuleLoadException
    /// </summary>
    /// <param name="message"></param>
    public ModuleLoadException(string message) : base(message) { }
    }

}

namespace Bentley.UI.Interop
{
/// <summary>
/// A single instance holds the cleanup handlers on a stack, so enumerating it runs them in reverse
/// order of registration, last registered first.
/// </summary>
class ModuleUninitializer : Stack
    {
    /// <summary>
    /// One static lock serializes handler registration and the unload callback, so a handler cannot
    /// be pushed while the stack is being run.
    /// </summary>
    private static object @lock = new object(); // we need to be thread safe and this for locking

    [SecuritySafeCritical]  // ignore security - handler need be protected
    internal void AddHandler(EventHandler handler) 
        {
        // This function is calling from class static constructor each time for every class
        // instance. Since we use singleton model here - only one ModuleUninitializer will 
        // be created. Protecting lock object by try/finally to guarantee exclusive access.
        // flags the beginning of a critical region. ACID reliability
        bool lockAcquired = false;
        // The region is prepared before the try, so the finally block that releases the lock is
        // compiled ahead of time and is not stopped by an out-of-memory error or a thread abort.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
            {
            RuntimeHelpers.PrepareConstrainedRegions();
            // The ref flag is set only once the lock is really held, so the finally block never
            // exits a monitor that was not entered.
            Monitor.Enter(@lock, ref lockAcquired);

            // The handler is prepared when it is registered, so invoking it during unload does not
            // need compilation.
            RuntimeHelpers.PrepareDelegate(handler);
            Push(handler);  // save event handler for uninitializing
            }
        finally
            { // we need to exit anyway
            if (lockAcquired)
                Monitor.Exit(@lock);
            }
        }

    static internal ModuleUninitializer _ModuleUninitializer;

    [SecurityCritical] // static constructors are SecurityCritical by default
#pragma warning disable 1591
    static ModuleUninitializer()
        {
        // The static constructor creates the only instance, which hooks the unload events once per
        // AppDomain.
        _ModuleUninitializer = new ModuleUninitializer();
        }
#pragma warning restore 1591

    [SecuritySafeCritical]  // no strong name checking needed by this thread
    private ModuleUninitializer() 
        {
        EventHandler UnloadShutdown = new EventHandler( SingletonDomainUnload );

        // register for both events since no always DomainUnload is invoked - gets lost during abnormal shutdown.
        AppDomain.CurrentDomain.DomainUnload += UnloadShutdown;
        // Both events are hooked, so the handlers can run twice when both events are raised.
        AppDomain.CurrentDomain.ProcessExit += UnloadShutdown;
        }

    [SecurityCritical]  // directly or indirectly handles EVERYTHING that happens when an app domain unloads
    [PrePrepareMethod]  // preprepare me for Constrained Execution Region extensions in CLR 2.0
    // Called when domain is unloading or process exit.
    // Can be called by both DomainUnload and ProcessExit events
    private void SingletonDomainUnload( Object source, EventArgs arguments ) 
        {
#pragma warning disable 1591
        //  This function is executed only once during SingletonDomainUnload event. But this method is also 
        //  registered with system event AppDomain.CurrentDomain.DomainUnload and AppDomain.CurrentDomain.ProcessExit.
        //	To make sure this method doesn't get executed multiple times, we need to implement a Singleton model
        //  and protect Singleton methods with 'try' Constrained Execution Region to ensure atomicity
        //
        bool lockAcquired = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
            { // flags the beginning of a critical region. ACID reliability
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter( @lock, ref lockAcquired );

            // Handlers stay on the stack after they run, so a second event would call them all
            // again.
            foreach (EventHandler handler in this) // once saved this now needs to be called
            {
                // An exception from any handler stops the loop, so the handlers after it do not
                // run; the finally block still releases the lock.
                handler( source, arguments );
            }
        }
        finally
            { // we need to exit anyway
            if (lockAcquired) 
                Monitor.Exit( @lock ); 
            }
#pragma warning restore 1591
        }
    }
}
