using System;
using System.IO;
using Xunit;

// The tests share the engine stand-in's scene and the game's singletons, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestLog
{
    // What an action writes to the console (the log) while it runs.
    public static string Capture(Action action)
    {
        TextWriter output = Console.Out;
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return log.ToString();
    }
}
