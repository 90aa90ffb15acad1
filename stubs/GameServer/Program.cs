// Stand-in for the game's servers: the command line. dotnet run --project stubs/GameServer -- --http PORT --tcp PORT
//   [--update none|optional|forced] [--seed FILE]; 0 takes a free port. Runs until Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int nHttp = 0, nTcp = 0;
            UpdateNotice eUpdate = UpdateNotice.None;
            PlayerState pState = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--http": nHttp = int.Parse(args[i + 1]); break;
                    case "--tcp": nTcp = int.Parse(args[i + 1]); break;
                    case "--update": eUpdate = Enum.Parse<UpdateNotice>(args[i + 1], true); break;
                    case "--seed": pState = PlayerState.Load(args[i + 1]); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }

            var pServer = new StandInServer(pState) { Update = eUpdate };
            pServer.Start(nHttp, nTcp);
            Console.WriteLine("http " + pServer.HttpPort);
            Console.WriteLine("tcp " + pServer.TcpPort);

            var pDone = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; pDone.Set(); };
            pDone.Wait();
            pServer.Stop();
            return 0;
        }
    }
}
