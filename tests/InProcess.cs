using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game started in this process as App starts it (constants, tables, services, a new guest
/// account), for the tests of the rules the jobs rest on. The game keeps its state in statics, so
/// these tests share one start and run one at a time.
/// </summary>
[CollectionDefinition("in-process", DisableParallelization = true)]
public class InProcessCollection { }

public static class InProcess
{
    static bool started;
    /// <summary>The account as initServices left it, before any test changed it.</summary>
    public static JSONObject NewAccount;

    public static void Start()
    {
        if (started) return;
        started = true;
        Engine.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Engine.logHandler = null;
        Engine.RegisterScene(GameService.LEVEL_SCENE, () => { });
        Engine.RegisterScene(GameService.MAP_SCENE, () => { });
        Constants.initConst();
        DB.init();
        GameService.Instance.registerServices();
        GameService.Instance.initServices();
        NewAccount = Data.Account.toJSON();
    }

    /// <summary>Runs frames of the engine, ticking the services as App.Update does.</summary>
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30f)
        {
            Engine.Frame(1f / 30f);
            GameService.Instance.tick();
        }
    }

    public static int Handlers(object target, string eventName)
    {
        Delegate d = (Delegate)typeof(ServiceDefine).GetField(eventName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
        return d == null ? 0 : d.GetInvocationList().Length;
    }
}
