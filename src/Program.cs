/*
 * Starts the plugin by passing the command-line arguments to Connector.Connect for HSPI.
 */
using Hspi;

namespace HSPI_Solnorex
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            Connector.Connect<HSPI>(args);
        }
    }
}
