using System;
using System.IO;
using BepInEx;
using LycansMod.SearchItem;
using LycansMods.Example;
using UnityEngine;
using Xunit;

// The stand-ins and the shared classes keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SearchItem.Tests
{
    /// <summary>A fresh config folder with dev mode on, English, and the console captured.</summary>
    public abstract class HostTest
    {
        protected readonly StringWriter Output = new StringWriter();

        protected HostTest()
        {
            Paths.ConfigPath = Directory.CreateTempSubdirectory().FullName;
            // The config holds only the dev flag; a test that needs dev mode off deletes this
            // file.
            File.WriteAllText(ConfigPath, "[Dev]\nModeDev = true\n");
            Application.systemLanguage = SystemLanguage.English;
            Console.SetOut(Output);
        }

        protected static string ConfigPath => Path.Combine(Paths.ConfigPath, Plugin.Guid + ".cfg");

        protected static string Stats => File.ReadAllText(Path.Combine(Paths.ConfigPath, "lycans.achievements.cfg"));

        protected static Session Play(params string[] lines)
        {
            Session session = new Session();
            Run(session, lines);
            return session;
        }

        protected static void Run(Session session, params string[] lines)
        {
            foreach (string line in lines)
            {
                session.Run(line);
            }
        }
    }
}
