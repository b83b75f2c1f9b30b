/*
 * Exposes the program's settings as static properties that start with values from its own
 * configuration file and can be set afterwards. Settings opens that file by path and gives three
 * readers: one for text, one for booleans and one for integers. Each config class fills its
 * properties through them in its static initializer. DatabaseConfig reads the connectionStrings
 * section instead of appSettings.
 */
using System;
using System.Configuration;

namespace MIBERA.Workflow.Configuration
{
    // The product's settings, read from the running program's App.config (appSettings, connectionStrings).
    // Each member may be set, where a caller needs another value than the file's.
    internal static class Settings
    {
        // The file itself: on Mono, once System.Web (HttpUtility) is used, ConfigurationManager reads a web
        // configuration instead, which has none of these.
        internal static readonly System.Configuration.Configuration File = ConfigurationManager.OpenMappedExeConfiguration(
            new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile },
            ConfigurationUserLevel.None);
        /// <summary>
        /// A key absent from appSettings gives null, because the collection's indexer returns null
        /// for it and ?. passes that on.
        /// </summary>
        internal static string Text(string key) { return File.AppSettings.Settings[key]?.Value; }
        /// <summary>
        /// Convert.ToBoolean turns null into false, so a missing flag is off. Text other than true
        /// or false, in any letter case, throws FormatException.
        /// </summary>
        internal static bool Flag(string key) { return Convert.ToBoolean(Text(key)); }
        /// <summary>
        /// Convert.ToInt32 turns null into 0, so a missing number reads as 0. Text that is not an
        /// integer throws FormatException.
        /// </summary>
        internal static int Number(string key) { return Convert.ToInt32(Text(key)); }
    }

    public static class DatabaseConfig
    {
        /// <summary>
        /// Null when the file has no connection string of this name; ?. keeps that from throwing.
        /// </summary>
        public static string WorkflowDBConnectionString { get; set; } =
            Settings.File.ConnectionStrings.ConnectionStrings["WorkflowDBConnectionString"]?.ConnectionString;
    }

    /// <summary>
    /// All six properties are set in one type initializer. A single malformed flag therefore makes
    /// the first use of any of them throw TypeInitializationException.
    /// </summary>
    public static class WebsiteConfig
    {
        public static string ErrorLogPath { get; set; } = Settings.Text("ErrorLogPath");
        public static bool HRIntegrated { get; set; } = Settings.Flag("HRIntegrated");
        public static bool HRStructure { get; set; } = Settings.Flag("HRStructure");
        public static bool PauseTaskForInitiatorOnly { get; set; } = Settings.Flag("PauseTaskForInitiatorOnly");
        public static string WorkflowHtmlFormsPhysicalPath { get; set; } = Settings.Text("WorkflowHtmlFormsPhysicalPath");
        public static string WorkflowHtmlFormsVirtualPath { get; set; } = Settings.Text("WorkflowHtmlFormsVirtualPath");
    }

    public static class DmsConfig
    {
        public static string Customer { get; set; } = Settings.Text("Customer");
    }

    public static class WatcherConfig
    {
        public static string WorkflowFormsLocation { get; set; } = Settings.Text("WorkflowFormsLocation");
    }

    public static class DesignerConfig
    {
        public static string WFCompilerPath { get; set; } = Settings.Text("WFCompilerPath");
    }

    /// <summary>
    /// As with WebsiteConfig, one bad flag or a non-numeric SmtpPort makes every property of this
    /// class fail at first use. Missing text keys stay null.
    /// </summary>
    public static class MiberaMailMsg
    {
        public static string ActionBodyTemplate { get; set; } = Settings.Text("ActionBodyTemplate");
        public static string ApprovePath { get; set; } = Settings.Text("ApprovePath");
        public static string AssignBodyTemplate { get; set; } = Settings.Text("AssignBodyTemplate");
        public static string DummyPageVPath { get; set; } = Settings.Text("DummyPageVPath");
        public static string DummyPageVPathExternal { get; set; } = Settings.Text("DummyPageVPathExternal");
        public static string EmailPassword { get; set; } = Settings.Text("EmailPassword");
        public static bool EnableSendMsg { get; set; } = Settings.Flag("EnableSendMsg");
        public static bool EnableSsl { get; set; } = Settings.Flag("EnableSsl");
        public static string Host { get; set; } = Settings.Text("Host");
        public static bool IsExchange { get; set; } = Settings.Flag("IsExchange");
        public static string NotifyBodyTemplate { get; set; } = Settings.Text("NotifyBodyTemplate");
        public static string PanelEmailNotificationcolor { get; set; } = Settings.Text("PanelEmailNotificationcolor");
        public static string RejectPath { get; set; } = Settings.Text("RejectPath");
        public static string SmtpHost { get; set; } = Settings.Text("SmtpHost");
        public static int SmtpPort { get; set; } = Settings.Number("SmtpPort");
    }
}
