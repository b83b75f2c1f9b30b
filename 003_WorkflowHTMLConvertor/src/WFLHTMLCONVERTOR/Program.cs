using System.ServiceProcess;
using MIBERA.Workflow.Configuration;
using BLL;


namespace WFLHTMLCONVERTOR
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun = new ServiceBase[] { new HTMLConvertor() };
            // Blocks until stopped; only works when launched by the Service Control Manager.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
