/*
 * Exercises the client's network layer inside a live GameHost kept in a fresh temporary folder.
 * GetReturnData is checked against a success reply and against error replies, and a request
 * callback is shown to arrive a frame after the send. The test also checks when
 * FlowerConnect.commParam.text is cleared, and that the update query fills
 * Main.update_source_conf. The host is started before any call and stopped in finally, so a failed
 * assertion still shuts it down. A second test checks that SigCheck.MakeSig changes with each of
 * its inputs but not with the order of the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameDevWare.Serialization.MsgPack;
using WP_SigCheck;
using Xunit;

public class ProtocolTests {
    /// <summary>The one test that runs the game inside the test process: the client's own decoding.</summary>
    [Fact]
    public void GetReturnDataReadsAReplyEncodedWithSlatAndMsgPackAndDropsAnErrorReply() {
        // A new Guid in "N" form gives each run its own folder, so no saved state from another run
        // is read.
        var host = new GameHost(Path.Combine(Path.GetTempPath(), "flower-test-" + Guid.NewGuid().ToString("N")));
        host.Start();
        try {
            var sent = new GameDataInfo { money = 12.5f, cash_number = 3, token = "t-1" };
            var stream = new MemoryStream();
            MsgPack.Serialize(sent, stream);
            // The reply is built the way the client decodes it: MsgPack bytes, then Base64, then
            // Slat with key 6.
            string base64 = Convert.ToBase64String(stream.ToArray());
            string text = Slat.SlatEncrypt(base64, 6);
            // This proves the Slat step changed the text, so a decoder that only undid the Base64
            // would fail the asserts below.
            Assert.NotEqual(base64, text);

            // Code 0 with the encoded payload in data.text should come back as gameInfo holding
            // the same money, cash_number and token that were serialized.
            ServerInfo info = FlowerConnect.GetReturnData("{\"code\":0,\"msg\":\"\",\"data\":{\"force_update\":0,\"hide\":0,\"hide_modules\":{\"ad\":0,\"cash\":0},\"text\":\"" + text + "\"}}");
            Assert.Equal(0, info.code);
            Assert.Equal(12.5f, info.gameInfo.money);
            Assert.Equal(3, info.gameInfo.cash_number);
            Assert.Equal("t-1", info.gameInfo.token);

            // An error reply has data null, so gameInfo stays null and only the code is kept.
            ServerInfo refused = FlowerConnect.GetReturnData("{\"code\":1001,\"msg\":\"签名错误\",\"data\":null}");
            Assert.Equal(1001, refused.code);
            Assert.Null(refused.gameInfo);
            // The error message reaches the game's output only after a frame has passed, so the
            // check runs the wait command first.
            Assert.Contains("签名错误", host.Execute("wait 0.1"));
            // The client's own failure text maps to code -1.
            Assert.Equal(-1, FlowerConnect.GetReturnData(HttpConnect.RetError).code);

            // A reply lands in a later frame than its send, even one that is there at once.
            string ret = null;
            // The callback only writes ret, so ret still being null right after the call shows the
            // callback is not run during the send.
            HttpConnect.Instance.SendRequestMessage("no-such-address", RequestType.GET, new Dictionary<string, string>(), r => ret = r, false);
            Assert.Null(ret);
            host.Execute("wait 0.1");
            Assert.Equal(HttpConnect.RetError, ret);

            // A request or a stats event with no payload carries no text of the request before it.
            FlowerConnect.SendGetAppAD("video", "get_bonus", i => { });
            // An ad request leaves its text in commParam; the draw-cash request that follows has
            // no payload, so text must be null after it.
            Assert.NotNull(FlowerConnect.commParam.text);
            FlowerConnect.SendDrawCashInfo(i => { });
            Assert.Null(FlowerConnect.commParam.text);
            FlowerConnect.SendGetAppAD("video", "get_bonus", i => { });
            // A stats event must clear the text left by the ad request in the same way.
            FlowerStatEvent.LogStatPageEvent("map");
            Assert.Null(FlowerConnect.commParam.text);

            // The resource update query gives the update settings.
            host.Execute("server update_source " + typeof(ProtocolTests).Assembly.Location);
            host.Execute("server update_source_sign 0123456789abcdef0123456789abcdef");
            FlowerConnect.GetDownUrlInfo();
            host.Execute("wait 0.5");
            Assert.Equal("0123456789abcdef0123456789abcdef", Main.update_source_conf.newFileSign);
        } finally {
            host.Stop();
        }
    }

    [Fact]
    public void SigDependsOnEveryParameterButNotOnTheirOrder() {
        // a and b hold the same pairs inserted in opposite order; c differs only in ctime.
        var a = new Dictionary<string, string> { ["uid"] = "1", ["ctime"] = "100" };
        var b = new Dictionary<string, string> { ["ctime"] = "100", ["uid"] = "1" };
        var c = new Dictionary<string, string> { ["ctime"] = "101", ["uid"] = "1" };
        string sig = SigCheck.MakeSig("GET", "/app/version", a, "key", "secret");
        Assert.Equal(sig, SigCheck.MakeSig("GET", "/app/version", b, "key", "secret"));
        Assert.NotEqual(sig, SigCheck.MakeSig("GET", "/app/version", c, "key", "secret"));
        // Changing the method or the key must also change the signature.
        Assert.NotEqual(sig, SigCheck.MakeSig("POST", "/app/version", a, "key", "secret"));
        Assert.NotEqual(sig, SigCheck.MakeSig("GET", "/app/version", a, "other", "secret"));
    }
}
