// Stand-in for the Android platform: AndroidJavaClass/AndroidJavaObject and, behind the class name
// "com.savecuke.client.GameAPI", the game's platform SDK. Each call is recorded; the SDK answers
// through UnitySendMessage to the "PlatformObserver" object a frame later, as the phone would.
// It is a billing stand-in: doPay answers unpaid (result 2) unless a test's own call of
// GameAPI.SetPayResult has set another answer.
using System.Collections.Generic;
using UnityEngine;

public class AndroidJavaObject
{
    protected readonly string className;
    public AndroidJavaObject(string className) { this.className = className; }

    public void CallStatic(string methodName, params object[] args)
    {
        if (className == GameAPI.ClassName) GameAPI.Call(methodName, args);
        else Debug.Log("AndroidJavaClass " + className + "." + methodName + ": no such class");
    }
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className) { }
}

/// <summary>The platform SDK behind the Java class the game calls.</summary>
public static class GameAPI
{
    public const string ClassName = "com.savecuke.client.GameAPI";
    public const int SdkId = 1;
    public static readonly List<string> calls = new List<string>();
    static int payResult = 2;
    static readonly List<string[]> answers = new List<string[]>();
    static bool hooked;

    /// <summary>For a test only: the result that doPay answers from now on (1 paid, 2 failed, 3 cancelled).</summary>
    public static void SetPayResult(int result) { payResult = result; }

    internal static void Call(string method, object[] args)
    {
        string call = method + (args.Length > 0 ? "(" + string.Join(",", System.Array.ConvertAll(args, a => "" + a)) + ")" : "");
        calls.Add(call);
        Debug.Log("GameAPI " + call);
        switch (method)
        {
            case "doPay": UnitySendMessage("PlatformObserver", "doPayResult", args[0] + "|" + payResult + "|" + SdkId); break;
            case "doExit": UnitySendMessage("PlatformObserver", "doShowAppExit", ""); break;
        }
    }

    /// <summary>Delivers a message to a named object's method on the next frame.</summary>
    public static void UnitySendMessage(string objectName, string methodName, string message)
    {
        if (!hooked) { hooked = true; Engine.OnFrame += Deliver; }
        answers.Add(new[] { "" + Time.frameCount, objectName, methodName, message });
    }

    static void Deliver()
    {
        foreach (string[] a in answers.ToArray())
        {
            if (int.Parse(a[0]) >= Time.frameCount) continue;
            answers.Remove(a);
            GameObject go = GameObject.Find(a[1]);
            if (go != null) go.SendMessage(a[2], a[3]);
        }
    }
}
