using System;
using System.IO;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts the player afresh on its own save folder, with the shipped table imported.
public abstract class GameTest
{
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Game.Start(SaveFolder);
        Game.Import(null);
    }

    // What the game printed to the console while the action ran.
    protected static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    protected static int Id(string name)
    {
        return GameMeta.GetMetaList().FindIndex(c => c.CharacterName == name);
    }
}
