// Stand-in for AmrToWaveConverter.exe, the AMR <-> WAV audio converter the archival viewer and the console call
// (`AmrToWaveConverter.exe "src" "dst" <mode>`, mode 1 = to WAV, 2 = to AMR). No audio codec is rebuilt here: it
// writes the source bytes to the destination file unchanged, so exports and playback files appear where the callers
// expect them. Exit code 0, or 1 when the arguments or the source file are missing.
using System;
using System.IO;

namespace AmrToWaveConverter
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: AmrToWaveConverter <source> <destination> <mode>");
                return 1;
            }
            File.Copy(args[0], args[1], true);
            return 0;
        }
    }
}
