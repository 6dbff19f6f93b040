/*
 * Builds a start-up sync request holding three resource entries, each with version 12, and writes
 * it with protobuf-net into memory. It then reads the request back and checks the entry count, the
 * order of the entries and a repeated version list.
 */
using System.IO;
using com.alrovia.framework.protocol;
using ProtoBuf;
using Xunit;

namespace Alrovia.Tests
{
    /// <summary>The Service part's protocol classes: a request the app sends at start comes back whole through protobuf-net.</summary>
    public class ProtocolTests
    {
        [Fact]
        public void CombinationSyncResourceRequestRoundTrips()
        {
            var req = new ProtoCombinationSyncResourceReq();
            foreach (var type in new[] { "SERVICE_LOCATOR", "SERVER_DRIVEN_PARAMETER", "RESOURCE_FORMAT" })
            {
                var info = new ProtoSyncResourceInfo();
                info.type = type;
                info.version.Add("12");
                req.syncResourceInfo.Add(info);
            }

            var stream = new MemoryStream();
            Serializer.Serialize(stream, req);
            // Serialize leaves the stream at the end of the written bytes, so without this rewind
            // the read would see no fields.
            stream.Position = 0;
            var back = Serializer.Deserialize<ProtoCombinationSyncResourceReq>(stream);

            Assert.Equal(3, back.syncResourceInfo.Count);
            Assert.Equal("SERVER_DRIVEN_PARAMETER", back.syncResourceInfo[1].type);
            Assert.Equal(new[] { "12" }, back.syncResourceInfo[2].version);
        }
    }
}
