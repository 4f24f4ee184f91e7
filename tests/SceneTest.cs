using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays on a new scene that the example builds, and reads what was printed.</summary>
public abstract class SceneTest
{
    readonly StringWriter printed = new StringWriter();
    protected Host host;

    protected SceneTest()
    {
        Console.SetOut(printed);
        host = new Host();
    }

    protected string Printed => printed.ToString();

    protected string LastLine => Printed.TrimEnd().Split('\n').Last().TrimEnd();

    protected void Do(params string[] lines)
    {
        foreach (var line in lines)
            host.Do(line);
    }

    /// <summary>Only a test may switch the store to paid.</summary>
    protected static void Pay() => UnityPurchasing.paid = true;

    protected static int Saved(string key) => PlayerPrefs.GetInt(key);

    protected string Text(string path) => host.Find(path).GetComponent<Text>().text;

    protected bool Gone(string path) => Record.Exception(() => host.Find(path)) is ArgumentException;
}
