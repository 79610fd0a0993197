/*
 * Checks BackOfficeFraming by feeding it text one character at a time and collecting every frame
 * it raises. One test parses two hand-written frames into sequence number, packet type and field
 * list. The other round-trips an AdminLogOn through CreateFrame and back through the same parser.
 * Each test calls InitStateMachine and then ResetStateMachine before any input.
 */
using System.Collections.Generic;
using System.Text;
using TALRANIA.ProtocolFraming.Administrator;
using TALRANIA.ProtocolFraming.BackOffice;
using Xunit;

namespace TALRANIA.Tests
{
    public class BackOfficeFramingTests
    {
        /// <summary>
        /// Subscribes before feeding so a frame finished by any character is caught. The handler
        /// stays attached to the framing object, so a second Parse call on one instance would also
        /// add later frames to the first list.
        /// </summary>
        private static List<BackOfficeData> Parse(BackOfficeFraming framing, string text)
        {
            var frames = new List<BackOfficeData>();
            framing.OnNewFrame += (s, e) => frames.Add((BackOfficeData)e.Data);
            foreach (char c in text)
                framing.ProcessStream(c);
            return frames;
        }

        [Fact]
        public void RtAndBoFramesParseIntoSequencePacketTypeAndFields()
        {
            var framing = new BackOfficeFraming();
            framing.InitStateMachine();
            framing.ResetStateMachine();

            var frames = Parse(framing, "RT\u00027\u00021\u0002USER1\u0002PC-9\u0002\u0003" +
                                        "BO\u00028\u000214\u0002ACME\u0002\u0003");

            Assert.Equal(2, frames.Count);
            Assert.Equal("7", frames[0].SequenceNumber);
            Assert.Equal("1", frames[0].PacketType);
            Assert.Equal(new[] { "USER1", "PC-9" }, frames[0].Fields);
            Assert.Equal("USER1", new BODataReady(frames[0]).UserId);
            Assert.Equal("8", frames[1].SequenceNumber);
            Assert.Equal("14", frames[1].PacketType);
            Assert.Equal(new[] { "ACME" }, frames[1].Fields);
        }

        [Fact]
        public void AdminFrameSurvivesCreateFrameAndProcessStream()
        {
            // The terminal id holds '|' and '^', so the round trip shows those characters come
            // back unchanged.
            var logOn = new AdminLogOn { UserId = "ADM01", Password = "s3cret", TerminalId = "10.0.0.5|HOST^" };
            var framing = new BackOfficeFraming();
            framing.InitStateMachine();
            framing.ResetStateMachine();

            byte[] bytes = framing.CreateFrame(logOn, 0);
            // CreateFrame returns bytes, which are decoded as UTF-8 and fed back through Parse;
            // exactly one frame must come out.
            var frame = Assert.Single(Parse(framing, Encoding.UTF8.GetString(bytes)));

            var copy = new AdminLogOn(new AdminData(frame));
            Assert.Equal(((int)AdminDataType.LogOn).ToString(), copy.PacketType);
            Assert.Equal("ADM01", copy.UserId);
            Assert.Equal("s3cret", copy.Password);
            Assert.Equal("10.0.0.5|HOST^", copy.TerminalId);
        }
    }
}
