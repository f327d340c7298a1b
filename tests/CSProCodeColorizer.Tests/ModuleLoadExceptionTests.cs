/*
 * Checks that ModuleLoadExceptionHandlerException survives a BinaryFormatter round trip with its
 * nested exception. It also checks that ToString lists the message, then the primary exception and
 * then the nested one, each between start and end marker lines.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CrtImplementationDetails;
using Xunit;

namespace CSProCodeColorizer.Tests
{
    public class ModuleLoadExceptionTests
    {
        [Fact]
        public void HandlerExceptionKeepsAndListsItsNestedException()
        {
            ModuleLoadExceptionHandlerException sent = new ModuleLoadExceptionHandlerException(
                "load failed", new InvalidOperationException("primary"), new ArgumentException("nested"));
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            // The round trip in memory is what shows NestedException is kept when serialized.
            formatter.Serialize(stream, sent);
            stream.Position = 0;
            ModuleLoadExceptionHandlerException received = (ModuleLoadExceptionHandlerException)formatter.Deserialize(stream);

            Assert.Equal("nested", received.NestedException.Message);
            string text = received.ToString();
            // The text opens with a newline and the type's full name before the message.
            Assert.StartsWith("\nCrtImplementationDetails.ModuleLoadExceptionHandlerException: load failed\n--- Start of primary exception ---\nSystem.InvalidOperationException: primary", text);
            Assert.EndsWith("--- Start of nested exception ---\nSystem.ArgumentException: nested\n--- End of nested exception ---\n", text);

            // With both exceptions null, each section is still written, just empty between its
            // markers.
            Assert.Equal("\nCrtImplementationDetails.ModuleLoadExceptionHandlerException: bare\n--- Start of primary exception ---\n\n--- End of primary exception ---\n\n" +
                "--- Start of nested exception ---\n\n--- End of nested exception ---\n",
                new ModuleLoadExceptionHandlerException("bare", null, null).ToString());
        }
    }
}
