using System;
using MIBERA.Workflow.Configuration;

namespace Tests
{
    // Runs a check with WebsiteConfig's HR switches set, and puts them back.
    internal static class Mode
    {
        public static void Run(bool hr, bool structure, Action action)
        {
            // The old values are saved first so the finally block restores them even when the
            // check throws.
            bool oldHr = WebsiteConfig.HRIntegrated, oldStructure = WebsiteConfig.HRStructure;
            WebsiteConfig.HRIntegrated = hr;
            WebsiteConfig.HRStructure = structure;
            try { action(); }
            finally { WebsiteConfig.HRIntegrated = oldHr; WebsiteConfig.HRStructure = oldStructure; }
        }
    }
}
