/*
 * Checks TraceLogger's six level methods by listening in-process with an EventListener. The
 * one-argument forms use the event name given to the constructor. The two-argument forms take the
 * event name first. Every message comes prefixed with the calling class and method. Each test uses
 * its own source name, so the listener of one test never collects the events of another.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using TraceLogging;
using Xunit;

namespace Abm.Tests
{
    public class TraceLoggerTests
    {
        /// <summary>Collects the events of the sources named ProviderName.</summary>
        internal sealed class Listener : EventListener
        {
            public readonly List<EventWrittenEventArgs> Events = new List<EventWrittenEventArgs>();
            public string ProviderName;

            /// <summary>
            /// The base EventListener constructor already reports existing sources, before the
            /// object initializer has set ProviderName. Enabling therefore goes by the "Abm"
            /// prefix, and filtering by ProviderName happens only when events are written.
            /// </summary>
            protected override void OnEventSourceCreated(EventSource source)
            {
                if (source.Name.StartsWith("Abm"))
                {
                    EnableEvents(source, EventLevel.Verbose);
                }
            }

            protected override void OnEventWritten(EventWrittenEventArgs e)
            {
                if (e.EventSource.Name == ProviderName)
                {
                    // Events can be written on threads other than the test's, so adding to the
                    // list is locked.
                    lock (Events) Events.Add(e);
                }
            }
        }

        /// <summary>
        /// Finds the message by its payload name "msg" rather than by position.
        /// </summary>
        private static string Msg(EventWrittenEventArgs e) => (string)e.Payload[e.PayloadNames.IndexOf("msg")];

        [Fact]
        public void EachMethodWritesItsLevelUnderTheDefaultEventName()
        {
            using var listener = new Listener { ProviderName = "AbmTestLevels" };
            using var logger = new TraceLogger("AbmTestLevels", "TraceLog");

            logger.TraceVerbose("v");
            logger.TraceInfo("i");
            logger.TraceWarning("w");
            logger.TraceError("e");
            logger.TraceCritical("c");
            logger.TraceAlways("a");

            // One event per call, in call order; TraceAlways maps to LogAlways.
            Assert.Equal(
                new[] { EventLevel.Verbose, EventLevel.Informational, EventLevel.Warning, EventLevel.Error, EventLevel.Critical, EventLevel.LogAlways },
                listener.Events.Select(e => e.Level));
            Assert.All(listener.Events, e => Assert.Equal("TraceLog", e.EventName));
            Assert.All(listener.Events, e => Assert.Equal("AbmTestLevels", e.EventSource.Name));
            // The prefix is "Class.Method -> ", here the test class and this test method, followed
            // by the text passed in.
            Assert.Equal(
                new[] { "v", "i", "w", "e", "c", "a" }.Select(m => "TraceLoggerTests.EachMethodWritesItsLevelUnderTheDefaultEventName -> " + m),
                listener.Events.Select(Msg));
        }

        [Fact]
        public void TwoArgumentOverloadsUseTheGivenEventName()
        {
            using var listener = new Listener { ProviderName = "AbmTestNames" };
            using var logger = new TraceLogger("AbmTestNames", "TraceLog");

            logger.TraceVerbose("V", "v");
            logger.TraceInfo("I", "i");
            logger.TraceWarning("W", "w");
            logger.TraceError("E", "e");
            logger.TraceCritical("C", "c");
            logger.TraceAlways("A", "a");

            // In the two-argument forms the first argument becomes the event name, and the level
            // still follows the method.
            Assert.Equal(new[] { "V", "I", "W", "E", "C", "A" }, listener.Events.Select(e => e.EventName));
            Assert.Equal(
                new[] { EventLevel.Verbose, EventLevel.Informational, EventLevel.Warning, EventLevel.Error, EventLevel.Critical, EventLevel.LogAlways },
                listener.Events.Select(e => e.Level));
            // The caller prefix is still added in the two-argument forms.
            Assert.Equal("TraceLoggerTests.TwoArgumentOverloadsUseTheGivenEventName -> i", Msg(listener.Events[1]));
        }
    }
}
