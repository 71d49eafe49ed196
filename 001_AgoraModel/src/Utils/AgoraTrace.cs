/*
 * Writes a trace line as the source name, a colon, IndentLevel times IndentSize spaces, then the
 * message; level 2 with size 4 gives eight spaces.
 */
using System;
using System.Diagnostics;

namespace Agora.Model.Utils
{
    public class AgoraTrace
    {
        public static void WriteLine(String from, String message)
        {
            String spaces = "";
            for (int i = 0; i < Trace.IndentLevel; i++)
            {
                for (int j = 0; j < Trace.IndentSize; j++)
                {
                    spaces += " ";
                }
            }
            Trace.WriteLine(from + ":" + spaces + message);
        }
    }
}
