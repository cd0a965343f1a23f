using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ModuleLoader;
using XMLParser;
using Xunit;

namespace Dispatcher.Tests.Engine
{
    /// <summary>
    /// XMLParser: requests framed for the PTT server side, responses and notifies read back.
    /// </summary>
    public class XmlParserTests
    {
        [Fact]
        public void RequestFrameCarriesBigEndianPayloadSizeAndTheRequestsTypeId()
        {
            // No code is shown for what this encoder does with its null argument, so nothing here
            // relies on it.
            CDispatchXMLEncoderSerializer encoder = new CDispatchXMLEncoderSerializer(null);
            byte[] frame = encoder.SerializeLogOutMessage(new CLogoutParams { m_strEvent = "logout_req", m_strTxnId = "77" });

            // The header is 13 bytes, and bytes 9-12 hold the payload size with the most
            // significant byte first. For example, a 300-byte payload is written as 0, 0, 1, 44
            // and gives a 313-byte frame.
            int size = (frame[9] << 24) | (frame[10] << 16) | (frame[11] << 8) | frame[12];
            Assert.Equal(frame.Length - 13, size);
            // The type id at bytes 7-8 is read least significant byte first, the opposite order to
            // the size.
            Assert.Equal((ushort)Command.LOGOUT, (ushort)(frame[7] | (frame[8] << 8)));
            // The payload is UTF-8 XML that starts right after the header, with msg-type and
            // txn-id under header.
            XElement xml = XElement.Parse(Encoding.UTF8.GetString(frame, 13, size));
            Assert.Equal("logout_req", (string)xml.Element("header").Element("msg-type"));
            Assert.Equal("77", (string)xml.Element("header").Element("txn-id"));
        }

        [Fact]
        public void NotifiesAreReadUnderTheElementNamesTheServerWrites()
        {
            CDispatchXMLDecoder decoder = new CDispatchXMLDecoder();
            CRecordedCallNotify recording = decoder.Deserialize<CRecordedCallNotify>(
                "<kn_poc_dispatcher version=\"1.0\"><header><msg-type>recording_ntfy</msg-type></header><body>" +
                "<status><code>200</code><description>OK</description></status><call id=\"101\" key=\"900101\"><recording><path>/rec</path>" +
                "<file-records-count>1</file-records-count><partial>no</partial><file-records><file name=\"101_1.amr\" /></file-records>" +
                "</recording></call></body></kn_poc_dispatcher>");
            CContactPresenceLocationNotify presence = decoder.Deserialize<CContactPresenceLocationNotify>(
                "<kn_poc_dispatcher version=\"1.0\"><header><msg-type>contacts_presence_ntfy</msg-type></header><body><members>" +
                "<member uri=\"919900000002\"><name>Bob</name><presence>AVAILABLE</presence></member></members></body></kn_poc_dispatcher>");

            Assert.Equal("200", recording.tCallStatusResponseBody.tStartRecordResponseStatus.Code);
            Assert.Equal("900101", recording.tCallStatusResponseBody.tRecordedCallDetails.KEY);
            // File is a collection, so Single fails if the file-records element yields no file or
            // more than one.
            Assert.Equal("101_1.amr", recording.tCallStatusResponseBody.tRecordedCallDetails.tRecordedDetails.File.Single().FILENAME);
            Assert.Equal("Bob", presence.tContactPresenceLocationBody.Member.Single().MemberName);
        }
    }
}
