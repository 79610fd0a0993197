/*
 * Integration tests of log on, PIN handling, connection checks and reconnection. Each test uses a
 * fresh ClientHarness with its own server, disposed by using at the end. Tests hook DSet events
 * into locals, then send frames directly on AllComm or through RTradeComm and IqpInfoComm. They
 * wait through Pump for the awaited event before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using TALRANIA.Net.Data;
using TALRANIA.ProtocolFraming.RemoteTrading;
using Xunit;

namespace TALRANIA.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void LogOnIsAcceptedAndRaisesOnLoginData()
        {
            using var client = new ClientHarness();
            RTLogOnEventArgs accepted = null;
            client.DSet.OnLoginData += (s, e) => accepted = e;

            client.LogOn("USER1", "secret");

            Assert.Equal("USER1", accepted.Data.UserId);
        }

        [Fact]
        public void EmptyPasswordIsDeniedWithItsReason()
        {
            using var client = new ClientHarness();
            RTLogOnDeniedEventArgs denied = null;
            bool accepted = false;
            client.DSet.OnLoginDenied += (s, e) => denied = e;
            client.DSet.OnLoginData += (s, e) => accepted = true;

            // Sent directly rather than through LogOn, because LogOn waits for OnLoginData, which
            // this reply must not raise.
            client.AllComm.SendDataRT(new RemoteTradingFraming().CreateFrame(new RTLogOnData { UserId = "USER1", Password = "", TradingChannel = "1" }));
            client.Pump(() => denied != null, "OnLoginDenied");

            Assert.False(accepted);
            Assert.False(string.IsNullOrEmpty(denied.Data.Reason));
        }

        [Fact]
        public void PinIsAcceptedForTheUserAndAnEmptyPinIsDenied()
        {
            using var client = new ClientHarness();
            client.LogOn();
            RTLogOnPinEventArgs accepted = null;
            RTLogOnPinDeniedEventArgs denied = null;
            client.DSet.OnLogPinAccepted += (s, e) => accepted = e;
            client.DSet.OnLogPinDenied += (s, e) => denied = e;
            var framing = new RemoteTradingFraming();

            // As MainWindow.btnPINOK_Click sends it.
            client.AllComm.SendDataRT(framing.CreateFrame(new RTLogOnPin { UserId = client.DSet.LoginData.UserId, PIN = "" }));
            // The empty PIN's denial is awaited before the valid PIN goes out, so each reply is
            // matched to its request by order.
            client.Pump(() => denied != null, "OnLogPinDenied");
            client.AllComm.SendDataRT(framing.CreateFrame(new RTLogOnPin { UserId = client.DSet.LoginData.UserId, PIN = "123456" }));
            client.Pump(() => accepted != null, "OnLogPinAccepted");

            // Both replies carry the user id from LoginData, which LogOn's default set to USER1.
            Assert.Equal("USER1", denied.Data.UserId);
            Assert.Equal("USER1", accepted.Data.UserId);
        }

        [Fact]
        public void PinSessionOutlivesAReconnectAndReloginSoChangePinTakesTheOldPin()
        {
            using var client = new ClientHarness();
            client.LogOn();
            bool pinAccepted = false;
            var messages = new List<string>();
            client.DSet.OnLogPinAccepted += (s, e) => pinAccepted = true;
            client.DSet.OnMessage += (s, e) => messages.Add(e.Message);
            client.AllComm.SendDataRT(new RemoteTradingFraming().CreateFrame(new RTLogOnPin { UserId = client.DSet.LoginData.UserId, PIN = "123456" }));
            client.Pump(() => pinAccepted, "OnLogPinAccepted");

            // After a reconnect App.AllComm_OnConnected sends App.Relogin's log ons but not the PIN.
            client.AllComm.Disconnect();
            // Connect waits for a fresh OnConnected. Relogin then sends the RT and MI log ons but
            // no PIN, so a success reply to the change shows the earlier PIN acceptance still
            // counts.
            client.Connect();
            client.Relogin();
            // As ChangePIN.BtnOK_Click; App.DSetTALRANIA_OnMessage shows the reply that names the PIN.
            client.RTradeComm.RequestChangePin(client.DSet.LoginData.UserId, "123456", "654321");
            // Single requires the Change PIN reply to be the only message raised since the handler
            // was attached.
            client.Pump(() => messages.Count > 0, "the Change PIN reply");

            Assert.Contains("PIN", messages.Single().ToUpper());
            Assert.Contains("SUCCESS", messages.Single().ToUpper());
        }

        [Fact]
        public void RequestBeforeLogOnIsAnsweredNotLoggedOnAndChecksAreAnsweredOnBothChannels()
        {
            using var client = new ClientHarness();
            var messages = new List<string>();
            int checks = 0;
            client.DSet.OnMessage += (s, e) => messages.Add(e.Message);
            client.DSet.OnCheckConnectStatusData += (s, e) => checks++;

            // Sent with no log on. The only expected message is the not-logged-on text, and one
            // check reply each for RT and MI brings checks to 2.
            client.RTradeComm.RequestAllClient("USER1");
            client.DSet.SendRTCheckConnectData();
            client.DSet.SendMICheckConnect();
            client.Pump(() => messages.Count > 0 && checks == 2, "the message and both checks");

            Assert.Equal("You are not logged on to this server.", Assert.Single(messages));
        }

        [Fact]
        public void DroppedConnectionIsDialledAgainAndGetsItsQuoteInterestBack()
        {
            using var client = new ClientHarness();
            // As App.AllComm_OnConnected does on every connect.
            client.AllComm.OnConnected += (s, e) => client.IqpInfoComm.ResendAllInterestingInfo();
            // The handler above resends every registered interest on each OnConnected, which is
            // what brings BBCA quotes back after the redial.
            client.IqpInfoComm.InterestingOnQuote("BBCA");
            client.Pump(() => client.DSet.Quote.FindByCode("BBCA") != null, "the first BBCA quote");

            // The server goes away and comes back on the same port; the client dials by itself.
            client.Server.Dispose();
            // Waits for the socket to see the drop. The quote rows are then cleared so the last
            // check reads only data from the second server.
            client.Pump(() => !client.AllComm.Connected, "the drop");
            client.DSet.Quote.Clear();
            var changed = new List<string>();
            client.DSet.OnQuoteDataChanged += (s, e) => changed.AddRange(e.CodeList);
            // The second server binds client.Port, the port the first one picked, so the client's
            // own redial reaches it.
            using var again = new BrokerServer.StandInServer();
            again.Start(client.Port);
            client.Pump(() => changed.Contains("BBCA"), "BBCA quote after the redial");

            // Two connects: the harness's first and the automatic redial, since Connect is not
            // called again in this test.
            Assert.Equal(2, client.ConnectedCount);
            Assert.True(client.DSet.Quote.FindByCode("BBCA").BestOffer > 0);
        }
    }
}
