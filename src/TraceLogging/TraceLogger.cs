/*
 * Writes self-describing ETW events through an EventSource whose provider name and default event
 * name are fixed at construction. Every level has two methods, one writing under the default event
 * name and one under a caller-supplied name. Each call finds its caller with a StackTrace,
 * prefixes "Type.Method -> " to the message, wraps the text in a Message payload and writes it at
 * the level named by the method. NoInlining on every method keeps stack frame 1 pointing at the
 * real caller.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Tracing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TraceLogging
{
    /// <summary>
    /// Event payload type; its one public property becomes the event field named "msg".
    /// </summary>
    [EventData]
    class Message
    {
        public string msg { get; set; }

        public Message() { }
    }

    [Guid("d813ed58-33a6-5066-d26c-aa3a1d18e1af")]
    public sealed class TraceLogger : EventSource
    {
        /// <summary>
        /// Never assigned here; callers that want a logger build their own with the
        /// provider and event names they need.
        /// </summary>
        public static TraceLogger Instance;

        /// <summary>
        /// Event name used by the overloads that take only a message.
        /// </summary>
        private string defaultEventName = "";
        public TraceLogger(
            string providerName,
            string eventName)
            : base(providerName, EventSourceSettings.EtwSelfDescribingEventFormat)
        {
            this.defaultEventName = eventName;
        }

        /// <summary>
        /// Without NoInlining the JIT could fold this method into its caller, and frame 1 would
        /// then name the caller's caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceVerbose(string message)
        {
            // Frame 0 is this method and frame 1 its caller; capturing a stack trace on every call
            // makes tracing expensive in hot paths.
            var frame = new StackTrace().GetFrame(1);

            // For example, TraceInfo("Enter") called from Program.LaunchAbmUap produces
            // "Program.LaunchAbmUap -> Enter".
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            // The event name, level and payload are passed together, so listeners can filter on
            // either name or level.
            Write(
                    defaultEventName,
                    new EventSourceOptions { Level = EventLevel.Verbose },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// NonEvent keeps EventSource from treating this public method as a declared event when it
        /// scans the class.
        /// </summary>
        [NonEvent]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceVerbose(
            string eventName,
            string message)
        {
            // Same caller lookup as the single-argument overload; only the event name differs.
            var frame = new StackTrace().GetFrame(1);

            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    eventName,
                    new EventSourceOptions { Level = EventLevel.Verbose },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// Informational level, the one Program uses for its entry, exit, result and exception
        /// traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceInfo(string message)
        {
            var frame = new StackTrace().GetFrame(1);
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    defaultEventName,
                    new EventSourceOptions { Level = EventLevel.Informational },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// Lets a caller pick a different event name while still sharing the same provider.
        /// </summary>
        [NonEvent]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceInfo(
            string eventName,
            string message)
        {
            var frame = new StackTrace().GetFrame(1);
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    eventName,
                    new EventSourceOptions { Level = EventLevel.Informational },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// Warning level; listeners enabled at Warning or more verbose receive it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceWarning(string message)
        {
            var frame = new StackTrace().GetFrame(1);
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    defaultEventName,
                    new EventSourceOptions { Level = EventLevel.Warning },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// NonEvent again marks this overload as a plain helper rather than an event.
        /// </summary>
        [NonEvent]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceWarning(
            string eventName,
            string message)
        {
            var frame = new StackTrace().GetFrame(1);
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    eventName,
                    new EventSourceOptions { Level = EventLevel.Warning },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// Error level, below Warning in verbosity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceError(string message)
        {
            var frame = new StackTrace().GetFrame(1);
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    defaultEventName,
                    new EventSourceOptions { Level = EventLevel.Error },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// Explicit-name form of the error trace.
        /// </summary>
        [NonEvent]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceError(
            string eventName,
            string message)
        {
            var frame = new StackTrace().GetFrame(1);
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    eventName,
                    new EventSourceOptions { Level = EventLevel.Error },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// Critical level, the least verbose level apart from LogAlways.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceCritical(string message)
        {
            var frame = new StackTrace().GetFrame(1);
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    defaultEventName,
                    new EventSourceOptions { Level = EventLevel.Critical },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// Explicit-name form of the critical trace.
        /// </summary>
        [NonEvent]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceCritical(
            string eventName,
            string message)
        {
            var frame = new StackTrace().GetFrame(1);
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    eventName,
                    new EventSourceOptions { Level = EventLevel.Critical },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// LogAlways is level zero, which means no level filtering, so any enabled listener
        /// receives the event whatever level it asked for.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceAlways(string message)
        {
            var frame = new StackTrace().GetFrame(1);
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    defaultEventName,
                    new EventSourceOptions { Level = EventLevel.LogAlways },
                    new Message { msg = traceMessage }
                );
        }

        /// <summary>
        /// Explicit-name form of the unfiltered trace.
        /// </summary>
        [NonEvent]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TraceAlways(
            string eventName,
            string message)
        {
            // The frame lookup repeats here rather than calling a shared helper, because a helper
            // would add a frame and shift the caller to index 2.
            var frame = new StackTrace().GetFrame(1);
            string traceMessage = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name;
            traceMessage = traceMessage + " -> " + message;
            Write(
                    eventName,
                    new EventSourceOptions { Level = EventLevel.LogAlways },
                    new Message { msg = traceMessage }
                );
        }
    }
}
