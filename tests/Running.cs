using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using HomeSeer;
using Hspi;
using HSPI_Solnorex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HSPI_Solnorex.Tests
{
    /// <summary>
    /// The plug-in started as a user starts it: Connector joins a new HSPI to the stand-in host,
    /// whose typed commands the test sends with Run and whose printed lines it reads in Output.
    /// </summary>
    public sealed class Running : IDisposable
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        private readonly StringWriter _output = new StringWriter();
        private readonly TextWriter _writer;
        private readonly Lines _input = new Lines();
        private readonly Thread _connector;

        /// <summary>A fresh start wipes what an earlier run saved beside the exe.</summary>
        public Running(bool fresh = true)
        {
            if (fresh)
            {
                if (Directory.Exists(Path.Combine(Folder, "Config"))) Directory.Delete(Path.Combine(Folder, "Config"), true);
                File.Delete(Path.Combine(Folder, "Solnorex_Debug.log"));
            }
            Host.Output = _writer = TextWriter.Synchronized(_output);
            Host.Input = _input;
            _connector = new Thread(() => Connector.Connect<HSPI>(new[] { "server=127.0.0.1" })) { IsBackground = true };
            _connector.Start();
            WaitFor("Plug-in Solnorex connected");
            Host = Host.Current;
        }

        public Host Host { get; }
        public HSPI Plugin => (HSPI)Host.Plugin;
        /// <summary>What the host printed; read under the writer's own lock, as writes are.</summary>
        public string Output
        {
            get { lock (_writer) return _output.ToString(); }
        }
        public bool Ended => _connector.Join(TimeSpan.FromSeconds(10));

        public string Run(string command) => Host.Execute(command);

        public void WaitFor(string text, int seconds = 15)
        {
            for (var until = DateTime.Now.AddSeconds(seconds); !Output.Contains(text); Thread.Sleep(50))
                Assert.True(DateTime.Now < until, "waited for '" + text + "' in:\n" + Output);
        }

        public void Dispose()
        {
            if (Host != null && Host.Connected) Run("shutdown");
            _input.Close();
            _connector.Join(TimeSpan.FromSeconds(10));
        }

        /// <summary>Standard input that waits for lines until closed.</summary>
        private class Lines : TextReader
        {
            private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

            public override string ReadLine()
            {
                try
                {
                    return _lines.Take();
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }

            public override void Close() => _lines.CompleteAdding();
        }
    }
}
