using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("in-process")]
public class SocketTests
{
    public SocketTests()
    {
        InProcess.Start();
        if (Servers.Api == null) Servers.Start();
    }

    static void Until(Func<bool> done)
    {
        // Checks done up to 200 times, sleeping 10 ms and running a 1/30 s frame between checks,
        // so it gives up after about 2 s of sleep.
        for (int i = 0; i < 200 && !done(); i++) { System.Threading.Thread.Sleep(10); InProcess.Run(1f / 30f); }
    }

    [Fact]
    public void TestNetLogsInAndAWrongKeyIsRefused()
    {
        int logged = Engine.log.Count;
        GameObject go = new GameObject("TestNet");
        go.AddComponent<TestNet>();
        // Waits until the log has new entries and contains "True", then requires the last entry to
        // be "True".
        Until(() => Engine.log.Count > logged && Engine.log.Contains("True"));
        Assert.Equal("True", Engine.log[Engine.log.Count - 1]);
        UnityEngine.Object.DestroyImmediate(go);

        List<bool> answers = new List<bool>();
        // The static login handler is replaced so each answer's ok flag is collected.
        S2CMsgLoginRet.msg_handler = m => answers.Add(((S2CMsgLoginRet)m).ok);
        Net net = new Net("127.0.0.1", 8002);
        net.startNetwork();
        string id = Guid.NewGuid().ToString("N");
        // The same new id logs in with k twice, accepted both times, then with a wrong key, which
        // is refused.
        foreach (string key in new[] { "k", "k", "wrong" })
        {
            int before = answers.Count;
            net.sendMsg(new C2SMsgLogin { accountId = id, accountKey = key });
            // runS2CMsg hands received messages to the handler, so it is called inside the wait.
            Until(() => { MsgFactory.runS2CMsg(); return answers.Count > before; });
        }
        net.stop();
        Assert.Equal(new[] { true, true, false }, answers.ToArray());
    }
}
